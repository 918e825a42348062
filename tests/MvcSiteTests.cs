/*
 * Hosts the site in memory through WebApplicationFactory, shared by the class's tests as an xUnit
 * class fixture. It checks that GET /HomeController1/Index answers 200 with a page holding the
 * Books Market heading.
 */
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

public class MvcSiteTests : IClassFixture<WebApplicationFactory<Program>>
{
    readonly WebApplicationFactory<Program> factory;
    public MvcSiteTests(WebApplicationFactory<Program> factory) => this.factory = factory;

    [Fact]
    public async Task HomeController1IndexRendersItsView()
    {
        var response = await factory.CreateClient().GetAsync("/HomeController1/Index");
        Assert.Equal(200, (int)response.StatusCode);
        Assert.Contains("<h1>Books Market</h1>", await response.Content.ReadAsStringAsync());
    }
}
