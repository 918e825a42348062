/*
 * Exercises browsing against the shared server: the Home advert banner and tile layout, the book
 * page with photos, share, favourites and seller contact, and text search with paging and filters.
 * Each test seeds customers and books through the fixture, starts a fresh app, and checks either
 * the returned screen or phone.Printed, where the host records outside actions such as opened
 * links, shares, e-mails, calls and chats. Each test uses its own title word, so its searches do
 * not match books seeded by other tests on the same server. Two tests reach past the screen, into
 * the search view model or the static server address.
 */
using System.Net.Http.Json;
using BookStore.ViewModel;
using PhoneHost;
using Xamarin.Forms;
using Xunit;

/// <summary>Browsing jobs of the phone app: Home's banner and tiles, book details, search and filters.</summary>
[Collection("phone")]
public class BrowseTests
{
    readonly PhoneFixture f;
    public BrowseTests(PhoneFixture f) => this.f = f;

    [Fact]
    public void HomeAdvertBannerOpensItsLink()
    {
        using var phone = f.StartApp(out var home);
        Assert.Contains("image " + f.Url + "/images/default.png  #imgadv", home);
        phone.Do("tap imgadv");
        // The banner tap can only be seen in the host's printed log of opened links.
        Assert.Contains("[open] https://bookshop.example/offers", phone.Printed);
    }

    [Fact]
    public async Task HomeTilesSwitchBetweenThreeAndTwoColumns()
    {
        int seller = await f.Customer("tiles@example.com");
        for (int i = 1; i <= 3; i++) await f.Book(seller, "Tile Book " + i);
        using var phone = f.StartApp(out var home);
        // Home starts in three columns, and the last book seeded, Tile Book 3, is listed first.
        Assert.Contains("(3 columns)\n- Tile Book 3 |", home);
        // Gesture handler names serve as tap targets; the second switches to two columns and the
        // first restores three.
        Assert.Contains("(2 columns)\n- Tile Book 3 |", phone.Do("tap TapGestureRecognizer_Tapped_2"));
        Assert.Contains("(3 columns)\n- Tile Book 3 |", phone.Do("tap TapGestureRecognizer_Tapped_1"));
    }

    [Fact]
    public async Task TappedBookShowsDetailsPhotosAndShares()
    {
        int seller = await f.Customer("details@example.com");
        await f.Book(seller, "Detail Book", "9781111111111");
        using var phone = f.StartApp(out _);
        var details = phone.Do("tap Detail Book");
        Assert.Contains("== Detail Book ==", details);
        Assert.Contains("9781111111111", details);
        // A book seeded without images shows the server's default picture in the photo viewer.
        Assert.Contains("- image " + f.Url + "/images/default.png", phone.Do("tap Photos"));
        phone.Do("back");
        phone.Do("tap Share");
        Assert.Contains("[share] Books Market: Salam Alikom, I found this book Detail Book", phone.Printed);
        Assert.Contains("https://play.example/", phone.Printed);
    }

    [Fact]
    public async Task FavouriteAsksSignInWhenSignedOutThenToggles()
    {
        int seller = await f.Customer("fav-seller@example.com");
        await f.Customer("fav-buyer@example.com");
        await f.Book(seller, "Fav Book");
        using var phone = f.StartApp(out _);
        phone.Do("tap Fav Book");
        // Signed out, the favourite button opens sign-in, and signing in returns to the same book
        // page.
        Assert.Contains("== Login ==", phone.Do("tap Add to favourites"));
        Assert.Contains("== Fav Book ==", PhoneFixture.SignIn(phone, "fav-buyer@example.com"));
        Assert.Contains("Remove from favourites  #imgIsFav", phone.Do("tap Add to favourites"));
        phone.Do("back");
        // The favourite state survives leaving and reopening the book.
        Assert.Contains("Remove from favourites  #imgIsFav", phone.Do("tap Fav Book"));
        Assert.Contains("Add to favourites  #imgAddFav", phone.Do("tap Remove from favourites"));
        // UseServer is static, so this points the open app at a loopback port expected to refuse
        // connections; later tests are unaffected because StartApp sets the fixture's address
        // again.
        Phone.UseServer("http://127.0.0.1:1");
        Assert.Contains("ALERT Books Market: Error occured, please try again later..", phone.Do("tap Add to favourites"));
        // After the failure alert the button still reads Add, so a failed request leaves the state
        // unchanged.
        Assert.Contains("Add to favourites  #imgAddFav", phone.Do("answer Ok"));
    }

    [Fact]
    public async Task SellerIsReachedByEmailCallAndWhatsApp()
    {
        int seller = await f.Customer("contact@example.com");
        await f.Book(seller, "Contact Book");
        using var phone = f.StartApp(out _);
        phone.Do("tap Contact Book");
        var contact = phone.Do("tap Buy now");
        Assert.Contains("Seller contact@example.com", contact);
        // Customer makes a random nine-digit number after 00966, but the contact page shows only
        // three digits and four stars.
        Assert.Matches(@"00966\d{3}\*\*\*\*  #lblmobilestar", contact);
        phone.Do("tap Send Email");
        Assert.Contains("[email] to contact@example.com, subject: Request for book", phone.Printed);
        phone.Do("tap Call");
        // Calling uses the full 00966 number while the chat below uses the +966 form.
        Assert.Matches(@"\[call\] 00966\d{9}\n", phone.Printed);
        phone.Do("tap Chat");
        Assert.Matches(@"\[whatsapp\] chat with \+966\d{9}", phone.Printed);
    }

    [Fact]
    public async Task SearchByTextShowsResultsAndMorePages()
    {
        int seller = await f.Customer("search@example.com");
        await f.Book(seller, "Other title");
        // Twelve matching books and one that does not match: the first page shows the newest,
        // Zebrafish 12, but stops before Zebrafish 2.
        for (int i = 1; i <= 12; i++) await f.Book(seller, "Zebrafish " + i);
        using var phone = f.StartApp(out _);
        phone.Do("tap Search_Tapped");
        var results = phone.Do("type txtsrch Zebrafish");
        Assert.Contains("- Zebrafish 12 |", results);
        Assert.DoesNotContain("- Zebrafish 2 |", results);
        Assert.DoesNotContain("Other title", results);
        // Stays -1 if IsBusy never turns false after Load more.
        int loadedWhenIdle = -1;
        // phone.Invoke fetches the search page's view model from the current navigation page so
        // its loading state can be watched directly.
        var found = phone.Invoke(() => (SearchListViewModel)((NavigationPage)Application.Current.MainPage).CurrentPage.BindingContext);
        // Records the product count at the moment loading ends, so the check sees the finished
        // list and not a screen taken mid-load.
        found.PropertyChanged += (s, e) => { if (e.PropertyName == "IsBusy" && !found.IsBusy) loadedWhenIdle = found.Products.Count; };
        Assert.Contains("- Zebrafish 1 |", phone.Do("tap Load more"));
        // All twelve matches load and the non-matching book never joins them.
        Assert.Equal(12, loadedWhenIdle);
    }

    [Fact]
    public async Task FilterFromSearchAppliesAndClears()
    {
        int seller = await f.Customer("quokka@example.com");
        foreach (var price in new[] { 10, 50, 90 }) await f.Book(seller, "Quokka " + price, price: price);
        using var phone = f.StartApp(out _);
        phone.Do("tap Search_Tapped");
        phone.Do("type txtsrch Quokka");
        var filter = phone.Do("tap TapGestureRecognizer_Tapped");
        // The filter page opens with no condition ticked.
        Assert.Contains("- check [ ] | New\n- check [ ] | Used\n- check [ ] | Used as New", filter);
        phone.Do("tap New");
        phone.Do("type txtminprice 20");
        phone.Do("type txtmaxprice 60");
        // Condition New with the 20 to 60 range leaves only the 50 book.
        var applied = phone.Do("tap Apply Filters");
        Assert.Contains("- Quokka 50 |", applied);
        Assert.DoesNotContain("Quokka 10", applied);
        Assert.DoesNotContain("Quokka 90", applied);
        // Reopening the filter keeps the earlier choices.
        var again = phone.Do("tap TapGestureRecognizer_Tapped");
        Assert.Contains("- check [x] | New", again);
        Assert.Contains("entry \"20\"  #txtminprice", again);
        // Clearing brings back the books outside the price range.
        var cleared = phone.Do("tap Clear Filters");
        Assert.Contains("- Quokka 10 |", cleared);
        Assert.Contains("- Quokka 90 |", cleared);
    }

    [Fact]
    public void FilterRefusesMinimumPriceAboveMaximum()
    {
        using var phone = f.StartApp(out _);
        phone.Do("tap Search_Tapped");
        // Clear Filters appears only once a filter value has been entered.
        Assert.DoesNotContain("Clear Filters", phone.Do("tap TapGestureRecognizer_Tapped"));
        Assert.Contains("Clear Filters", phone.Do("type txtminprice 60"));
        phone.Do("type txtmaxprice 20");
        Assert.Contains("ALERT Books Market: Enter proper values in price", phone.Do("tap Apply Filters"));
        // Dismissing the alert leaves the filter page open for correction.
        Assert.Contains("#txtmaxprice", phone.Do("answer ok"));
        // A non-numeric maximum gets the same alert and must not crash the app.
        phone.Do("type txtmaxprice abc");
        Assert.Contains("ALERT Books Market: Enter proper values in price", phone.Do("tap Apply Filters"));
        Assert.DoesNotContain("[crash]", phone.Printed);
    }

    [Fact]
    public async Task FilterGradeChoiceReplacesTheEarlierGrade()
    {
        int seller = await f.Customer("wombat@example.com");
        // Posted directly so each book can carry a GradeID, which the Book helper never sends.
        foreach (var grade in new[] { 2, 12 })
            await f.Api.PostAsJsonAsync("Book/InsertBook", new
            {
                OwnerID = seller, Title = "Wombat G" + grade, MainClassificationID = 1, ClassificationID = 1, GradeID = grade, SubjectsID = 1, StatusID = 1, BookImages = "",
            });
        using var phone = f.StartApp(out _);
        phone.Do("tap Search_Tapped");
        phone.Do("type txtsrch Wombat");
        phone.Do("tap TapGestureRecognizer_Tapped");
        phone.Do("tap Academic");
        phone.Do("tap School");
        phone.Do("tap Grade 2");
        // The second grade tap must replace the first, not add to it, so only the grade 12 book
        // remains.
        phone.Do("tap Grade 12");
        var applied = phone.Do("tap Apply Filters");
        Assert.Contains("- Wombat G12 |", applied);
        Assert.DoesNotContain("- Wombat G2 |", applied);
    }

    [Fact]
    public async Task HomeFilterIconOpensFilteredListThatKeepsTheFilterWhenPaging()
    {
        int seller = await f.Customer("kiwi@example.com");
        // The unusual price lets a 7777 to 7777 range exclude other tests' books; the extra book
        // differs only in classification, so the General choice alone must drop it.
        for (int i = 1; i <= 11; i++) await f.Book(seller, "Kiwi " + i, price: 7777);
        await f.Book(seller, "Kiwi academic", price: 7777, mainClass: 1, classification: 4);
        using var phone = f.StartApp(out _);
        // Home's filter icon leads to a page whose Filter_Tapped target opens the filter.
        Assert.Contains("(tap Filter_Tapped)", phone.Do("tap imgfilter"));
        phone.Do("tap Filter_Tapped");
        phone.Do("tap General");
        phone.Do("type txtminprice 7777");
        phone.Do("type txtmaxprice 7777");
        var first = phone.Do("tap Apply Filters");
        Assert.Contains("- Kiwi 11 |", first);
        Assert.DoesNotContain("- Kiwi 1 |", first);
        Assert.DoesNotContain("Kiwi academic", first);
        // The second page still applies the filter: older Kiwi books appear but the excluded one
        // does not.
        var more = phone.Do("tap Load more");
        Assert.Contains("- Kiwi 1 |", more);
        Assert.DoesNotContain("Kiwi academic", more);
        phone.Do("tap Filter_Tapped");
        phone.Do("tap General");
        // Clearing from the same list drops the classification filter.
        Assert.Contains("- Kiwi academic |", phone.Do("tap Clear Filters"));
    }
}
