/*
 * Drives the app's Add Book tab through the shared PhoneFixture, typing and tapping controls by
 * name or label and asserting on the screen text that Phone.Do returns. One test steps the save
 * button through each validation alert, filling one field at a time. Another shows that the
 * University type needs no grade or subject. The third seeds a server book so a scanned serial
 * fills the form, then saves a new book after signing in and finds it on Home.
 */
using Xunit;

/// <summary>The Add Book tab: its validation rules and a book added with photos, scan and pickers.</summary>
[Collection("phone")]
public class AddBookTests
{
    /// <summary>
    /// The fixture is shared by every class in the phone collection, so customers and books made
    /// here stay on the server for the other tests.
    /// </summary>
    readonly PhoneFixture f;
    public AddBookTests(PhoneFixture f) => this.f = f;

    [Fact]
    public void EmptyFormShowsEachValidationMessageInTurnThenAsksSignIn()
    {
        using var phone = f.StartApp(out _);
        phone.Do("tap Add Book");
        // Taps save and dismisses the expected alert, returning the screen captured before
        // dismissal so the caller can see which message came up, with the form still open for the
        // next field.
        string Refused()
        {
            var screen = phone.Do("tap BtnSAVE");
            phone.Do("answer oK");
            return screen;
        }
        Assert.Contains("ALERT Books Market: Enter book title", Refused());
        phone.Do("type txttitle Rules Book");
        Assert.Contains("ALERT Books Market: Enter book classification", Refused());
        phone.Do("tap Book Classification");
        phone.Do("tap Academic");
        Assert.Contains("ALERT Books Market: Enter book type", Refused());
        phone.Do("tap Book Type");
        phone.Do("tap School");
        Assert.Contains("ALERT Books Market: Select grade", Refused());
        phone.Do("tap select grade");
        phone.Do("tap Grade 3");
        Assert.Contains("ALERT Books Market: Select subject", Refused());
        phone.Do("tap select subject");
        phone.Do("tap Physics");
        Assert.Contains("ALERT Books Market: Enter book price", Refused());
        // Marking the book free sets the price to 0.0 and makes it read-only, which meets the
        // price rule without typing.
        Assert.Contains("entry \"0.0\" (read-only)  #txtprice", phone.Do("tap IsFree"));
        // With every rule met, save asks for confirmation instead of raising an error.
        Assert.Contains("ALERT Books Market: The book will be send , are you sure ?", phone.Do("tap BtnSAVE"));
        // Confirming while signed out opens sign-in instead of sending the book.
        Assert.Contains("== Login ==", phone.Do("answer Ok"));
    }

    [Fact]
    public void UniversityBookNeedsNoGradeOrSubject()
    {
        using var phone = f.StartApp(out _);
        phone.Do("tap Add Book");
        phone.Do("type txttitle Calculus");
        phone.Do("tap Book Classification");
        phone.Do("tap Academic");
        phone.Do("tap Book Type");
        // The grade selector text is still on screen after choosing University, yet save skips
        // grade and subject and goes straight to the price message.
        Assert.Contains("select grade", phone.Do("tap University"));
        Assert.Contains("ALERT Books Market: Enter book price", phone.Do("tap BtnSAVE"));
    }

    [Fact]
    public async Task BookWithPhotosScanAndPickersIsSavedAndListedOnHome()
    {
        int seller = await f.Customer("isbn-seller@example.com");
        // The seeded record gives the scan below a server match; Book always stores publisher Pub
        // and edition 2nd, which the form should then show.
        await f.Book(seller, "Scanned Title", "9780306406157");
        // This second customer is the one who signs in to send the new book.
        await f.Customer("addbook@example.com");
        using var phone = f.StartApp(out _);
        phone.Do("tap Add Book");
        phone.Do("tap Camera");
        // After a camera photo, the gallery pick fills a second image slot, img2.
        Assert.Contains("#img2", phone.Do("tap Gallery"));
        phone.Do("tap Scan");
        var scanned = phone.Do("scan 9780306406157");
        Assert.Contains("entry \"Scanned Title\"  #txttitle", scanned);
        Assert.Contains("entry \"Pub\"  #txtpublisher", scanned);
        Assert.Contains("entry \"2nd\"  #txtedition", scanned);
        // The scanned title is replaced so the new listing can be told apart from the seeded book.
        phone.Do("type txttitle My Algebra");
        phone.Do("tap Book Classification");
        phone.Do("tap Academic");
        phone.Do("tap Book Type");
        phone.Do("tap School");
        phone.Do("tap select grade");
        phone.Do("tap Grade 10");
        phone.Do("tap select subject");
        phone.Do("tap Mathematics");
        Assert.Contains("Riyadh Model School", phone.Do("type autoComplete Riya"));
        phone.Do("tap Riyadh Model School");
        phone.Do("tap Used");
        phone.Do("type txtprice 25");
        phone.Do("tap BtnSAVE");
        // Saving while signed out leads to sign-in; after signing in, one more save sends the same
        // form, so its values are expected to survive the detour.
        Assert.Contains("== Login ==", phone.Do("answer Ok"));
        PhoneFixture.SignIn(phone, "addbook@example.com");
        phone.Do("tap BtnSAVE");
        Assert.Contains("ALERT Books Market: Your book has been sent successfully", phone.Do("answer Ok"));
        // The first Ok confirms the send and this one dismisses the success alert.
        phone.Do("answer Ok");
        Assert.Contains("- My Algebra | 25 Sr |", phone.Do("tap Home"));
        var details = phone.Do("tap My Algebra");
        Assert.Contains("Grade 10\nSubject\nMathematics\nSchool  #lblschool\nRiyadh Model School", details);
        // The uploaded photo is stored under a generated name in the server's images folder, so it
        // is matched by pattern.
        Assert.Matches(@"image " + f.Url + @"/images/\w+\.jpg", details);
        Assert.Contains("●\n○", phone.Do("tap Photos"));
    }
}
