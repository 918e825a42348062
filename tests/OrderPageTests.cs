/*
 * Drives a running Web Forms order page over HTTP. Each PostBack GETs a fresh page, copies its
 * hidden fields, adds the fields a test builds from that same page's markup and posts them, and
 * the tests then match the returned HTML. Order fills the student fields, then for each book finds
 * the grid row whose select checkbox comes just before the title cell; Report presses the report
 * button. Sales totals persist on the server between tests, so report checks compare against a
 * total read just beforehand, not against a fixed figure.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

// The order page (src/bookstore) over HTTP, posted back as a browser does; src/bookstore/start.sh starts it.
public class OrderPageTests
{
    /// <summary>
    /// Setting ORDER_PAGE_URL points every test at a server started elsewhere.
    /// </summary>
    static readonly string Url = Environment.GetEnvironmentVariable("ORDER_PAGE_URL") ?? "http://127.0.0.1:8090/BookOrderForm.aspx";
    static readonly HttpClient Http = new();

    // GETs the page, then posts it back with its hidden fields (__VIEWSTATE, __EVENTVALIDATION) and the fields given.
    static async Task<string> PostBack(Func<string, IEnumerable<(string, string)>> fields)
    {
        string page = await Http.GetStringAsync(Url);
        // The pattern needs the attributes in the order type, name, id, value, as the page renders
        // them. Values are HTML-decoded because the form must post them raw. The test's fields
        // come after the hidden ones and are built from this same page, so the row names they use
        // match it.
        var form = Regex.Matches(page, @"type=""hidden"" name=""(\w+)"" id=""\w+"" value=""([^""]*)""")
            .Select(m => (m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Value))).Concat(fields(page))
            .Select(f => KeyValuePair.Create(f.Item1, f.Item2));
        return await (await Http.PostAsync(Url, new FormUrlEncodedContent(form))).Content.ReadAsStringAsync();
    }

    static IEnumerable<(string, string)> Order(string page, string name, params (string title, string type, string order, string quantity)[] lines)
    {
        (string, string)[] student = [("txtName", name), ("txtStudentID", "915000111"), ("txtAddress", "1 Main St"), ("txtPhoneNumber", "2155550100"), ("dropDownCampus", "Main")];
        // Every value here passes the page's checks, including a 10-digit phone, so each test can
        // break exactly one field.
        foreach (var f in student) yield return f;
        foreach (var line in lines)
        {
            // This captures the row segment between gvBooks$ and $chkSelect in the checkbox cell
            // just before the title cell; a capture of ctl02 gives the prefix gvBooks$ctl02$. The
            // title goes into the pattern as regex text. A title that is not found leaves the
            // capture empty, and the fields then name no control.
            string row = "gvBooks$" + Regex.Match(page, @"gvBooks\$(\w+)\$chkSelect"" /></td><td>" + line.title + "<").Groups[1].Value + "$";
            // A browser sends "on" for a checked checkbox that has no value attribute.
            yield return (row + "chkSelect", "on");
            yield return (row + "bookType", line.type);
            yield return (row + "orderType", line.order);
            yield return (row + "txtQuantity", line.quantity);
        }
        // Posting the button's name and value tells the page which button raised the postback, so
        // its submit handler runs.
        yield return ("btnSubmit", "Submit Order");
    }

    /// <summary>
    /// Only the report button is posted, so no order fields go with it.
    /// </summary>
    static Task<string> Report() => PostBack(_ => [("btnReport", "Sales Report")]);

    // TotalSales is the report's last column.
    static decimal[] TotalSales(string report, string title = "") =>
        Regex.Matches(report, "<td>" + title + @"[^\n]*<td>([\d.]+)</td>\s*</tr>").Select(m => decimal.Parse(m.Groups[1].Value)).ToArray();

    [Fact]
    public async Task OrderOfTwoBooksShowsPricedSummaryAndTheSaleInTheReport()
    {
        // TotalSales finds each row that starts with a cell holding the title and takes the number
        // in its last cell. The pattern keeps a match within one line. Single also asserts that
        // the report has exactly one row for this book.
        decimal before = TotalSales(await Report(), "Campbell Biology").Single();
        string summary = await PostBack(page => Order(page, "Ann", ("Campbell Biology", "Hardcover", "Buy", "2"), ("Calculus", "Paperback", "Rent", "3")));
        Assert.Contains("ORDER SUMMARY", summary);
        // The line total is the unit price times the quantity: 2 × $150.00 = $300.00, and below, 3
        // × $30.25 = $90.75.
        Assert.Contains("<td>Hardcover</td><td>Buy</td><td>$150.00</td><td>2</td><td>$300.00</td>", summary);
        Assert.Contains("<td>Paperback</td><td>Rent</td><td>$30.25</td><td>3</td><td>$90.75</td>", summary);
        // The summary totals 2 + 3 = 5 books and $300.00 + $90.75 = $390.75.
        Assert.Contains("<td>5</td><td>$390.75</td>", summary);

        string report = await Report();
        // Only the bought line adds to Campbell Biology's sales: 2 × 150 = 300.
        Assert.Equal(before + 300m, TotalSales(report, "Campbell Biology").Single());
        // With no title, every row's total is read, and the report must list them from highest to
        // lowest.
        Assert.Equal(TotalSales(report).OrderDescending(), TotalSales(report));
    }

    [Fact]
    public async Task EmptyNameIsAskedFor()
    {
        string page = await PostBack(p => Order(p, "", ("Calculus", "Hardcover", "Buy", "1")));
        Assert.Contains("Please enter your Name", page);
        Assert.DoesNotContain("ORDER SUMMARY", page);
    }

    [Fact]
    public async Task QuantityZeroIsRefusedWithNoSummary()
    {
        string page = await PostBack(p => Order(p, "Ann", ("Calculus", "Hardcover", "Buy", "0")));
        // A quantity of 0 is refused like a non-number, and the message names the title and its
        // author.
        Assert.Contains("Please enter a numeric value quantity for: Calculus by James Stewart", page);
        Assert.DoesNotContain("ORDER SUMMARY", page);
    }

    [Fact]
    public async Task LaterRowWithBadQuantityStopsTheOrderAndRecordsNoSale()
    {
        decimal before = TotalSales(await Report(), "Campbell Biology").Single();
        string page = await PostBack(p => Order(p, "Ann", ("Campbell Biology", "Hardcover", "Buy", "1"), ("Calculus", "Hardcover", "Buy", "abc")));
        Assert.Contains("Please enter a numeric value quantity for: Calculus by James Stewart", page);
        Assert.DoesNotContain("ORDER SUMMARY", page);
        // The valid first row recorded no sale either, so every row is checked before any sale is
        // stored.
        Assert.Equal(before, TotalSales(await Report(), "Campbell Biology").Single());
    }

    [Fact]
    public async Task PhoneWithLettersIsRefusedWithNoSummary()
    {
        // Only the phone field is swapped; the rest of the order stays valid, so the phone check
        // alone refuses it.
        string page = await PostBack(p => Order(p, "Ann", ("Calculus", "Hardcover", "Buy", "1")).Select(f => f.Item1 == "txtPhoneNumber" ? (f.Item1, "215555abcd") : f));
        Assert.Contains("Enter 10-digit phone number", page);
        Assert.DoesNotContain("ORDER SUMMARY", page);
    }
}
