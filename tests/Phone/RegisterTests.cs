/*
 * Covers the sign-up page, reached signed out from My Account, where My Books asks for sign-in and
 * that page links to registration. Field rules show inline labels, each ending in its lblerr id,
 * while the taken e-mail and mobile checks and the SMS step use alerts. The last test reads the
 * agreement address from the server, registers with a six-digit code taken from the host's printed
 * SMS, and then compares the server account with the app's stored preferences.
 */
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;
using PhoneHost;
using Xamarin.Essentials;
using Xunit;

/// <summary>Sign-up (RegisterPage): its validation, the taken e-mail and mobile checks, and the SMS-verified registration.</summary>
[Collection("phone")]
public class RegisterTests
{
    readonly PhoneFixture f;
    public RegisterTests(PhoneFixture f) => this.f = f;

    // From My Account, signed out: My Books asks for sign-in, whose page leads to sign-up.
    Phone OpenRegister(out string screen)
    {
        // The caller owns the returned phone and disposes it with using.
        var phone = f.StartApp(out _);
        phone.Do("tap My Account");
        phone.Do("tap My Books");
        screen = phone.Do("tap Register");
        return phone;
    }

    /// <summary>
    /// Fill leaves city and the terms box alone, so their two messages persist until they are set
    /// separately.
    /// </summary>
    static void Fill(Phone phone, string email, string name, string password, string mobile)
    {
        phone.Do("type txtemail " + email);
        phone.Do("type txtname " + name);
        phone.Do("type txtpass " + password);
        phone.Do("type txtmobile " + mobile);
    }

    /// <summary>
    /// Order matters: the first four are the fields Fill types, and the last two, city and terms,
    /// are read by index below.
    /// </summary>
    static readonly string[] Messages = { "Enter valid email address  #lblerremail", "Enter valid name  #lblerrname", "Enter password. Minimum 6 charachters  #lblerrpass",
        "Enter valid mobile number  #lblerrmobile", "Choose city  #lblerrcity", "Please read and accept Terms of use  #lblerragrree" };

    [Fact]
    public void EmptyFormShowsEveryMessage()
    {
        using var phone = OpenRegister(out var form);
        // No error labels show before the first attempt.
        Assert.DoesNotContain("#lblerr", form);
        var screen = phone.Do("tap Register");
        foreach (var message in Messages) Assert.Contains(message, screen);
        // An empty form gives only inline labels, never an alert.
        Assert.DoesNotContain("ALERT", screen);
    }

    [Fact]
    public void EachRuleTurnsOnItsBoundary()
    {
        using var phone = OpenRegister(out _);
        // Each value fails its rule: the e-mail has no domain, the name is one letter shorter than
        // the accepted one, the password has five characters, and the mobile contains a letter.
        Fill(phone, "bad@", "Ali", "12345", "51234567a");
        var refused = phone.Do("tap Register");
        foreach (var message in Messages) Assert.Contains(message, refused);
        // Each value now passes, which places the boundaries at a four-letter name and a
        // six-character password.
        Fill(phone, "a.b@mail.example", "Alia", "123456", "512345678");
        var accepted = phone.Do("tap Register");
        foreach (var message in Messages.Take(4)) Assert.DoesNotContain(message, accepted);
        Assert.Contains(Messages[4], accepted);
        Assert.Contains(Messages[5], accepted);
    }

    [Fact]
    public void TermsPageStaysOpenWhenTheAgreementCannotBeLoaded()
    {
        using var phone = OpenRegister(out _);
        // Points the app at a loopback port expected to refuse connections before the agreement is
        // requested.
        Phone.UseServer("http://127.0.0.1:1");
        var terms = phone.Do("tap Terms and Conditions.");
        Assert.DoesNotContain("[crash]", phone.Printed);
        // The terms page still offers its close target after the load fails.
        Assert.Contains("(tap TapGestureRecognizer_Tapped)", terms);
    }

    [Fact]
    public async Task TakenEmailAndMobileAreRefused()
    {
        // The server stores the mobile with the 00966 prefix while the form takes the nine local
        // digits, so both the e-mail and the mobile collide.
        await f.Api.PostAsJsonAsync("Customer/InsertCustomer", new { Name = "Taken", Email = "taken@example.com", Password = "secret1", Mobile = "00966544444444", CityID = 1 });
        using var phone = OpenRegister(out _);
        phone.Do("tap City");
        phone.Do("tap Riyadh");
        phone.Do("tap chk");
        Fill(phone, "taken@example.com", "Someone", "secret1", "544444444");
        Assert.Contains("ALERT Books Market: This email has been registered before", phone.Do("tap Register"));
        // Both duplicates are reported in turn, e-mail first, with no third alert.
        Assert.Contains("ALERT Books Market: This mobile number has been registered before", phone.Do("answer Ok"));
        Assert.DoesNotContain("ALERT", phone.Do("answer Ok"));
    }

    [Fact]
    public async Task RegistrationWithTheSmsCodeSignsInAndShowsHome()
    {
        // The property name is read exactly as the server spells it.
        var agreement = (await f.Api.GetFromJsonAsync<JsonElement>("App/GetAppData")).GetProperty("UserAgrrement").GetString();
        using var phone = OpenRegister(out _);
        Assert.Contains("web " + agreement, phone.Do("tap Terms and Conditions."));
        // Closes the terms view before the form is filled.
        phone.Do("tap TapGestureRecognizer_Tapped");
        phone.Do("tap City");
        Assert.Contains("Mecca  #lbcity", phone.Do("tap Mecca"));
        phone.Do("tap chk");
        Fill(phone, "new.user@example.com", "Layla Hassan", "secret9", "533333333");
        // Walks through both alerts until the code field appears, then takes the six-digit code
        // from the SMS the host printed.
        string SendCode()
        {
            Assert.Contains("ALERT Books Market: Take into your account", phone.Do("tap Register"));
            Assert.Contains("ALERT Books Market: Verfication code will be send to  +966533333333", phone.Do("answer Ok"));
            Assert.Contains("#txtverif", phone.Do("answer Ok"));
            return Regex.Match(phone.Printed, @"\[sms\] to \+966533333333: your verification code is (\d{6})").Groups[1].Value;
        }
        var code = SendCode();
        // Any six digits other than the sent code count as wrong.
        phone.Do("type txtverif " + (code == "000000" ? "111111" : "000000"));
        Assert.Contains("ALERT Books Market: Sorry verification code is not correct..", phone.Do("tap Verify"));
        Assert.Contains("#txtemail", phone.Do("answer ok"));
        // A rejected code creates no account, so GetAccount answers null.
        Assert.Null(await (await f.Api.PostAsJsonAsync("Customer/GetAccount", new { Email = "new.user@example.com", Password = "secret9" })).Content.ReadFromJsonAsync<JsonElement?>());

        // A new code is requested and entered correctly.
        phone.Do("type txtverif " + SendCode());
        Assert.Contains("ALERT Books Market: successfully added", phone.Do("tap Verify"));
        Assert.Contains("== Home ==", phone.Do("answer Ok"));
        var account = await (await f.Api.PostAsJsonAsync("Customer/GetAccount", new { Email = "new.user@example.com", Password = "secret9" })).Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal(("00966533333333", "Mecca"), (account.GetProperty("Mobile").GetString(), account.GetProperty("City").GetString()));
        // The app stores the new account's id, name, e-mail and city locally, and the test expects
        // CityID 3 for Mecca.
        Assert.Equal((account.GetProperty("ID").GetInt32(), "Layla Hassan", "new.user@example.com", "Mecca", 3),
            (Preferences.Get("UserID", 0), Preferences.Get("Name", ""), Preferences.Get("Email", ""), Preferences.Get("City", ""), Preferences.Get("CityID", 0)));
    }
}
