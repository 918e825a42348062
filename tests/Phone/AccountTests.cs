/*
 * Tests the account screens end to end. Each test makes customers, books and requests through the
 * server API held by the PhoneFixture, then starts the app as a Phone driven by text commands
 * (tap, type, answer, back, push, call). Assertions check the screen text each command returns,
 * what the app printed, the stored Preferences and the server's data read back through the API. A
 * test needing a signed-in user either goes through the sign-in page or writes the same
 * Preferences keys directly. Tests in the xUnit "phone" collection do not run in parallel with
 * each other, which matters since Preferences and the push plugin's Current are static.
 */
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;
using PhoneHost;
using Plugin.FirebasePushNotification;
using Xamarin.Essentials;
using Xunit;

/// <summary>The "My Account" tab's jobs: sign in, profile, my books, favourites, requests, notifications, web page.</summary>
[Collection("phone")]
public class AccountTests
{
    readonly PhoneFixture f;
    public AccountTests(PhoneFixture f) => this.f = f;

    // Starts the app signed in as the sign-in page leaves it (LoginPage2 stores these).
    Phone SignedIn(int id, string email, out string home)
    {
        // The keys are written after StartApp returns and before the test's first command.
        var phone = f.StartApp(out home);
        Preferences.Set("UserID", id);
        // The name follows the "Seller " + email form that a real sign-in reads back from the
        // server, as the sign-in test asserts.
        Preferences.Set("Name", "Seller " + email);
        Preferences.Set("Email", email);
        Preferences.Set("City", "Riyadh");
        Preferences.Set("CityID", 1);
        return phone;
    }

    /// <summary>
    /// Posts the credentials and reads back only the fields Person keeps. "secret1" is the password
    /// these tests use for accounts made by f.Customer.
    /// </summary>
    async Task<Person> Account(string email, string password) =>
        await (await f.Api.PostAsJsonAsync("Customer/GetAccount", new { Email = email, Password = password })).Content.ReadFromJsonAsync<Person>();

    /// <summary>
    /// A record, so Assert.Equal compares the account's fields by value.
    /// </summary>
    record Person(int ID, string Name, int CityID, string City);

    [Fact]
    public async Task SignInRefusesWrongPasswordThenStoresTheAccountAndSubscribes()
    {
        int me = await f.Customer("signin@example.com", cityId: 2);
        using var phone = f.StartApp(out _);
        phone.Do("tap My Account");
        // Tapping My Books while signed out opens the Login page first.
        Assert.Contains("== Login ==", phone.Do("tap My Books"));
        Assert.Contains("ALERT Books Market: Username or password is not valid", PhoneFixture.SignIn(phone, "signin@example.com", "wrong11"));
        phone.Do("answer Ok");
        // After signing in, the app goes on to the page first asked for.
        Assert.Contains("== My Books ==", PhoneFixture.SignIn(phone, "signin@example.com"));
        // The fixture's cityId 2 is expected back as Jeddah, so the stored city comes from the
        // server account.
        Assert.Equal((me, "Seller signin@example.com", "signin@example.com", "Jeddah", 2),
            (Preferences.Get("UserID", 0), Preferences.Get("Name", ""), Preferences.Get("Email", ""), Preferences.Get("City", ""), Preferences.Get("CityID", 0)));
        // The app subscribes to a push topic named by the user's ID, and also to AllUsers.
        Assert.Contains("[push] subscribed to " + me, phone.Printed);
        Assert.Contains("AllUsers", CrossFirebasePushNotification.Current.SubscribedTopics);
    }

    [Fact]
    public async Task ForgotPasswordSendsTheEmailToTheServer()
    {
        await f.Customer("forgot@example.com");
        using var phone = f.StartApp(out _);
        phone.Do("tap My Account");
        phone.Do("tap My Books");
        phone.Do("tap Forget Password");
        phone.Do("type txtemail nobody@example.com");
        // An unregistered address only raises an alert. The form stays open for the second try,
        // and answering its alert returns to Login.
        Assert.Contains("ALERT Books Market: This email is not registered", phone.Do("tap Send"));
        phone.Do("answer Ok");
        phone.Do("type txtemail forgot@example.com");
        Assert.Contains("ALERT Books Market: Your password has been sent to your email", phone.Do("tap Send"));
        Assert.Contains("== Login ==", phone.Do("answer Ok"));
    }

    [Fact]
    public async Task UpdateProfileSavesNameAndCity()
    {
        int me = await f.Customer("profile@example.com");
        using var phone = SignedIn(me, "profile@example.com", out _);
        phone.Do("tap My Account");
        // The profile page is prefilled with the stored Name.
        Assert.Contains("entry \"Seller profile@example.com\"  #txtname", phone.Do("tap Update Profile"));
        phone.Do("type txtname Nora Saleh");
        phone.Do("tap lbcity");
        // Tapping the city label opens a list, and picking Medina writes it into that label.
        Assert.Contains("Medina  #lbcity", phone.Do("tap Medina"));
        Assert.Contains("ALERT Books Market: Data updated successfully..", phone.Do("tap Update Profile"));
        phone.Do("answer Ok");
        // The server now holds Medina, whose ID is 4, and the same values are stored locally
        // below.
        Assert.Equal(new Person(me, "Nora Saleh", 4, "Medina"), await Account("profile@example.com", "secret1"));
        Assert.Equal(("Nora Saleh", "Medina", 4), (Preferences.Get("Name", ""), Preferences.Get("City", ""), Preferences.Get("CityID", 0)));
    }

    [Fact]
    public async Task UpdateProfileWithNoCitySendsNothing()
    {
        int me = await f.Customer("nocity@example.com");
        using var phone = f.StartApp(out _);
        // Only UserID is written, so the test relies on no city being stored. The update must then
        // send nothing, raise no alert and not crash, leaving the server's name as it was.
        Preferences.Set("UserID", me);
        phone.Do("tap My Account");
        phone.Do("tap Update Profile");
        phone.Do("type txtname No City");
        var screen = phone.Do("tap Update Profile");
        Assert.DoesNotContain("ALERT", screen);
        Assert.DoesNotContain("[crash]", phone.Printed);
        Assert.Equal("Seller nocity@example.com", (await Account("nocity@example.com", "secret1")).Name);
    }

    [Fact]
    public async Task ChangePasswordChecksLengthAndMatchThenChangesIt()
    {
        int me = await f.Customer("password@example.com");
        using var phone = SignedIn(me, "password@example.com", out _);
        phone.Do("tap My Account");
        phone.Do("tap Update Profile");
        phone.Do("type txtpass abc12");
        // Checks run in this order: an empty confirmation raises an alert; a matching but
        // 5-character password shows the inline error; mismatched passwords are refused silently,
        // and the old password still works; only a match of 6 or more characters changes it.
        Assert.Contains("ALERT Books Market: Confirm password again", phone.Do("tap Change Password"));
        phone.Do("answer Ok");
        phone.Do("type txtconfpass abc12");
        Assert.Contains("Enter password. Minimum 6 charachters  #lblerrpass", phone.Do("tap Change Password"));
        phone.Do("type txtpass newpass1");
        phone.Do("type txtconfpass newpass2");
        Assert.DoesNotContain("ALERT", phone.Do("tap Change Password"));
        Assert.NotNull(await Account("password@example.com", "secret1"));
        phone.Do("type txtconfpass newpass1");
        Assert.Contains("ALERT Books Market: Your password had been changed successfully..", phone.Do("tap Change Password"));
        Assert.NotNull(await Account("password@example.com", "newpass1"));
    }

    async Task<string> Upload()
    {
        // Three bytes named photo.png are enough for the server to store a file. It answers with
        // the stored name as a JSON string.
        using var form = new MultipartFormDataContent { { new ByteArrayContent(new byte[] { 1, 2, 3 }), "file", "photo.png" } };
        return await (await f.Api.PostAsync("Book/SaveBookImage", form)).Content.ReadFromJsonAsync<string>();
    }

    [Fact]
    public async Task MyBooksEditUpdatesPhotosAndTitleThenReloads()
    {
        int me = await f.Customer("mybooks@example.com");
        string kept = await Upload(), dropped = await Upload();
        // The images are listed with dropped first, so the edit page shows it in the first slot,
        // img1.
        await f.Api.PostAsJsonAsync("Book/InsertBook", new { OwnerID = me, Title = "Edit Me", Price = 5, MainClassificationID = 2, ClassificationID = 6, StatusID = 2, BookImagesString = dropped + "," + kept });
        using var phone = SignedIn(me, "mybooks@example.com", out _);
        phone.Do("tap My Account");
        Assert.Contains("- Edit Me |", phone.Do("tap My Books"));
        var edit = phone.Do("tap Edit Me");
        Assert.Contains("image " + f.Url + "/images/" + dropped + "  #img1", edit);
        Assert.Contains("[Update Book]  #BtnSAVE", edit);
        // After a camera photo and deleting the first slot, the server must hold two names: a new
        // .jpg name first and kept second.
        phone.Do("tap Camera");
        phone.Do("tap btndel1");
        phone.Do("type txttitle Edited Book");
        phone.Do("tap Update Book");
        // The first Ok confirms the update and brings the success alert. The second Ok returns to
        // the reloaded list, which shows the new title and the price in Sr.
        Assert.Contains("ALERT Books Market: your book has been sent successfully for the update", phone.Do("answer Ok"));
        var list = phone.Do("answer Ok");
        Assert.Contains("== My Books ==", list);
        Assert.Contains("- Edited Book | 5 Sr |", list);
        // Page 1 of 10 rows holds this customer's only book, so books[0] is the edited one.
        var books = await f.Api.GetFromJsonAsync<JsonElement>($"Book/GetCustomerBooks?custid={me}&pageno=1&noofrows=10");
        var images = books[0].GetProperty("BookImagesString").GetString().Split(',');
        Assert.Equal(2, images.Length);
        Assert.Matches(@"^\w+\.jpg$", images[0]);
        Assert.Equal(kept, images[1]);
    }

    [Fact]
    public async Task MyBooksDeleteRemovesTheBookAndReloads()
    {
        int me = await f.Customer("delete@example.com");
        await f.Book(me, "Keep This");
        await f.Book(me, "Delete This");
        using var phone = SignedIn(me, "delete@example.com", out _);
        phone.Do("tap My Account");
        phone.Do("tap My Books");
        phone.Do("tap Delete This");
        // Delete asks for confirmation first. Ok deletes the book, and the next Ok returns to the
        // reloaded list.
        Assert.Contains("ALERT Books Market: The book will be deleted , are you sure ?", phone.Do("tap Delete Book"));
        Assert.Contains("ALERT Books Market: Your book has been deleted successfully", phone.Do("answer Ok"));
        var list = phone.Do("answer Ok");
        Assert.Contains("- Keep This |", list);
        Assert.DoesNotContain("Delete This", list);
    }

    [Fact]
    public async Task FavouritesAskSignInThenListTheBooksMarkedInDetails()
    {
        int seller = await f.Customer("fav-list-seller@example.com");
        await f.Customer("fav-list@example.com");
        await f.Book(seller, "Marked Book");
        await f.Book(seller, "Unmarked Book");
        using var phone = f.StartApp(out _);
        phone.Do("tap My Account");
        // My Favorites also needs sign-in; after it the list opens, and the book is then marked
        // from its details page under Home.
        Assert.Contains("== Login ==", phone.Do("tap My Favorites"));
        Assert.Contains("== My Favorites ==", PhoneFixture.SignIn(phone, "fav-list@example.com"));
        phone.Do("back");
        phone.Do("tap Home");
        phone.Do("tap Marked Book");
        phone.Do("tap Add to favourites");
        phone.Do("back");
        phone.Do("tap My Account");
        var favs = phone.Do("tap My Favorites");
        Assert.Contains("- Marked Book |", favs);
        Assert.DoesNotContain("Unmarked Book", favs);
        var details = phone.Do("tap Marked Book");
        Assert.Contains("== Marked Book ==", details);
        // Details of a book already marked offer removal instead of adding.
        Assert.Contains("Remove from favourites  #imgIsFav", details);
    }

    [Fact]
    public async Task RequestsAreAddedListedAndDeleted()
    {
        int me = await f.Customer("requests@example.com");
        using var phone = SignedIn(me, "requests@example.com", out _);
        phone.Do("tap My Account");
        Assert.Contains("you have no request", phone.Do("tap Request a book"));
        // A request needs a serial number, while the title may stay empty.
        Assert.Contains("ALERT Books Market: Add book serial no.", phone.Do("tap Send Request"));
        phone.Do("answer Ok");
        phone.Do("type txtbarcode REQ-111");
        phone.Do("type txttitle Wanted Atlas");
        Assert.Contains("ALERT Books Market: You will be notified when the book is available", phone.Do("tap Send Request"));
        // A row shows the serial with the title after it. The next request's row has no title, so
        // the title field is cleared after each request is sent.
        Assert.Contains("- REQ-111  #lbldet | Wanted Atlas\n", phone.Do("answer Ok"));
        phone.Do("type txtbarcode REQ-222");
        phone.Do("tap Send Request");
        Assert.Contains("- REQ-222  #lbldet\n", phone.Do("answer Ok"));
        // Tapping a request asks to delete it: Cancel keeps it, OK removes it, and removing the
        // last one brings back the empty text.
        Assert.Contains("ALERT Books Market: Delete request for this book REQ-111 Wanted Atlas", phone.Do("tap REQ-111"));
        Assert.Contains("- REQ-111", phone.Do("answer Cancel"));
        phone.Do("tap REQ-111");
        Assert.DoesNotContain("REQ-111", phone.Do("answer OK"));
        phone.Do("tap REQ-222");
        Assert.Contains("you have no request", phone.Do("answer OK"));
    }

    [Fact]
    public async Task NotificationsListTheUsersAndOpenTheirLink()
    {
        int seller = await f.Customer("note-seller@example.com");
        int me = await f.Customer("notes@example.com");
        // A request made before a book with the same serial is listed gives the requester a
        // notification.
        await f.Api.PostAsJsonAsync("Book/InsertRequest", new { ISBN = "NOTE-1", Title = "Awaited", UserID = me });
        await f.Book(seller, "Awaited Book", "NOTE-1");
        using var phone = SignedIn(me, "notes@example.com", out _);
        phone.Do("tap My Account");
        Assert.Contains("- The book you requested is available: Awaited Book", phone.Do("tap Notifications"));
        phone.Do("tap The book you requested is available: Awaited Book");
        // Tapping a notification opens its link, which the host prints as an [open] line.
        Assert.Contains("[open] " + f.Url + "/books/index", phone.Printed);
    }

    [Fact]
    public async Task PushOpensNotificationsWhichHasNoneYet()
    {
        int me = await f.Customer("push@example.com");
        using var phone = SignedIn(me, "push@example.com", out _);
        // The push command simulates an incoming notification, and opening it shows the
        // Notifications page, still empty for a new customer.
        var screen = phone.Do("push title=Hello id=1");
        Assert.Contains("== Notifications ==", screen);
        Assert.Contains("You have no notification yet", screen);
    }

    [Fact]
    public async Task WebPageListsServerBooksAndOpensTheOneCalledBack()
    {
        int seller = await f.Customer("web@example.com");
        await f.Book(seller, "Web Catalogue Book", price: 12);
        using var phone = f.StartApp(out _);
        phone.Do("tap My Account");
        var page = phone.Do("tap Books Catalogue");
        // The catalogue shows each book as its callback, title and price. The captured ID is
        // passed back through invokeCSCode, which opens that book's details.
        var id = Regex.Match(page, @"\[invokeCSCode\((\d+)\)\] Web Catalogue Book 12\n").Groups[1].Value;
        Assert.NotEmpty(id);
        Assert.Contains("== Web Catalogue Book ==", phone.Do("call invokeCSCode " + id));
    }
}
