using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using PhoneHost;
using Xunit;

[CollectionDefinition("phone", DisableParallelization = true)]
public class PhoneCollection : ICollectionFixture<PhoneFixture> { }

/// <summary>The replacement server on a free loopback port, shared by the phone tests; each test
/// starts the app afresh on its own Phone with empty preferences.</summary>
public sealed class PhoneFixture : IDisposable
{
    public readonly string Url;
    public readonly HttpClient Api;
    readonly WebApplication server;

    public PhoneFixture()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        server = BookStoreApi.ApiServer.Start("--urls", Url);
        Api = new HttpClient { BaseAddress = new Uri(Url + "/Api/") };
    }

    public Phone StartApp(out string screen)
    {
        Xamarin.Essentials.Preferences.FilePath = Path.Combine(Path.GetTempPath(), "phone-tests-" + Guid.NewGuid() + ".xml");
        Phone.UseServer(Url);
        var phone = new Phone();
        screen = phone.Start(() => new BookStore.App());
        return phone;
    }

    /// <summary>Registers a customer on the server as the sign-up page does and returns its id.</summary>
    public async Task<int> Customer(string email, int cityId = 1)
    {
        var mobile = "00966" + Random.Shared.Next(500000000, 599999999);
        var answer = await Api.PostAsJsonAsync("Customer/InsertCustomer", new { Name = "Seller " + email, Email = email, Password = "secret1", Mobile = mobile, CityID = cityId });
        return await answer.Content.ReadFromJsonAsync<int>();
    }

    /// <summary>Lists a book on the server as the add-book page does.</summary>
    public async Task Book(int owner, string title, string serialNo = "", float price = 0, int mainClass = 2, int classification = 6)
    {
        var answer = await Api.PostAsJsonAsync("Book/InsertBook", new
        {
            OwnerID = owner, Title = title, SerialNo = serialNo, Price = price, MainClassificationID = mainClass,
            ClassificationID = classification, StatusID = 1, Edition = "2nd", Publisher = "Pub", Description = "Clean copy", BookImages = "",
        });
        Assert.True(await answer.Content.ReadFromJsonAsync<bool>());
    }

    /// <summary>Signs in on the app's open sign-in page (LoginPage2) and returns the screen after it.</summary>
    public static string SignIn(Phone phone, string email, string password = "secret1")
    {
        phone.Do("type txtemail " + email);
        phone.Do("type txtpass " + password);
        return phone.Do("tap Login");
    }

    public void Dispose() => server.StopAsync().Wait();
}
