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
        var more = phone.Do("tap Load more");
        Assert.Contains("Home Book 1 |", more);
    }
}
