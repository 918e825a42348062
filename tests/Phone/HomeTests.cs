/*
 * Seeds twelve books from one seller, opens the app on its home tab, and checks that the first
 * page omits the oldest books until Load more is tapped. A handler on the tab's view model records
 * the product count when busy ends, showing the next page was already loaded by then.
 */
using BookStore.ViewModel;
using Xamarin.Forms;
using Xunit;

[Collection("phone")]
public class HomeTests
{
    readonly PhoneFixture f;
    public HomeTests(PhoneFixture f) => this.f = f;

    [Fact]
    public async Task HomeListsLatestBooksPageByPage()
    {
        int seller = await f.Customer("home@example.com");
        for (int i = 1; i <= 12; i++) await f.Book(seller, "Home Book " + i);
        using var phone = f.StartApp(out var home);
        Assert.Contains("Home Book 12", home);
        Assert.DoesNotContain("Home Book 2 |", home);
        // The list may ask for more as soon as it is no longer busy: by then the next page is in.
        int loadedWhenIdle = -1;
        var books = phone.Invoke(() => (ProductListViewModel)((TabbedPage)((NavigationPage)Application.Current.MainPage).RootPage).Children[0].BindingContext);
        int before = phone.Invoke(() => books.Products.Count);
        books.PropertyChanged += (s, e) => { if (e.PropertyName == "IsBusy" && !books.IsBusy) loadedWhenIdle = books.Products.Count; };
        var more = phone.Do("tap Load more");
        // The trailing bar keeps this from matching Home Book 10, 11 or 12.
        Assert.Contains("Home Book 1 |", more);
        Assert.True(loadedWhenIdle > before);
    }
}
