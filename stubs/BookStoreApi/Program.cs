// Stands in for the phone app's REST server (http://<host>:9092/Api/... and /books/index), written from the
// client's calls (src/Bll): an in-memory store seeded from BookStoreApi.seed.json; every
// /Api/ answer is 200 with JSON (null where there is nothing), shaped as the client's Newtonsoft models read it.
using System.Net;
using Microsoft.AspNetCore.StaticFiles;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BookStoreApi;

public static class Program
{
    public static void Main(string[] args) => ApiServer.Start(args).WaitForShutdown();
}

public static class ApiServer
{
    // The client's page size (AppConstants.NOofRows): page n starts at row (n-1)*10, and the last page
    // asks only for the remaining rows in noofrows.
    const int PageSize = 10;
    static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg==");

    /// <summary>Builds and starts the server with command-line style args (e.g. "--urls",
    /// "http://127.0.0.1:0"); listens on http://127.0.0.1:9092 unless urls are given.</summary>
    public static WebApplication Start(params string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            builder.WebHost.UseUrls("http://127.0.0.1:9092");
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var app = builder.Build();
        Map(app, Store.Load(Path.Combine(AppContext.BaseDirectory, "BookStoreApi.seed.json")));
        app.Start();
        return app;
    }

    static IResult Json(object o) => Results.Content(JsonConvert.SerializeObject(o), "application/json");
    static async Task<T> Body<T>(HttpRequest r) => JsonConvert.DeserializeObject<T>(await new StreamReader(r.Body).ReadToEndAsync());
    static int Int(string s) => int.TryParse(s, out var i) ? i : 0;
    static bool Same(string a, string b) => a != null && b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
    static string[] Names(string list) => (list ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    static string Url(HttpRequest r, string path) => $"{r.Scheme}://{r.Host}/{path}";
    static string Price(Book b) => b.Price == 0 ? "Free" : $"{b.Price} {b.Cuurency}";

    static void Map(WebApplication app, Store store)
    {
        var imageDir = Directory.CreateTempSubdirectory("BookStoreApi-images-").FullName;
        app.Lifetime.ApplicationStopped.Register(() => Directory.Delete(imageDir, true));
        var gate = new SemaphoreSlim(1);
        app.Use(async (ctx, next) => { await gate.WaitAsync(); try { await next(); } finally { gate.Release(); } });

        Person Customer(int id) => store.Customers.Find(c => c.ID == id);
        string CityName(int id) => store.Cities.Find(c => c.ID == id)?.Title;
        bool Matches(Book b, string s) => string.IsNullOrWhiteSpace(s) || new[] { b.Title, b.SerialNo, b.Publisher, b.Description }
            .Any(f => f != null && f.Contains(s.Trim(), StringComparison.OrdinalIgnoreCase));
        bool In(string list, int value) { var ids = Names(list).Select(Int).ToList(); return ids.Count == 0 || ids.Contains(value); }
        bool Passes(Book b, BookFilter f) => f == null || In(f.MainClass, b.MainClassificationID) && In(f.Classification, b.ClassificationID)
            && In(f.Grade, b.GradeID) && In(f.Subject, b.SubjectsID) && In(f.Status, b.StatusID) && In(f.City, Customer(b.OwnerID)?.CityID ?? 0)
            && (string.IsNullOrWhiteSpace(f.Schoolname) || (b.SchoolName ?? "").Contains(f.Schoolname.Trim(), StringComparison.OrdinalIgnoreCase))
            && (f.lessthan < 0 || b.Price >= f.lessthan) && (f.Greaterthan < 0 || b.Price <= f.Greaterthan) && Matches(b, f.Searchfor);

        // A stored book as the client reads it: names from the IDs, the seller's data, absolute image URLs.
        Book View(HttpRequest r, Book b, int userId, int total)
        {
            var v = b.Copy();
            var owner = Customer(b.OwnerID);
            v.BookImages = Names(b.BookImagesString).Select(n => Url(r, "images/" + n)).ToArray();
            v.ImagePath = v.BookImages[0];
            v.MainClassification = store.MainClassifications.Find(x => x.ID == b.MainClassificationID)?.Title;
            v.Classification = store.Classifications.Find(x => x.ID == b.ClassificationID)?.Title;
            v.Grade = store.Grades.Find(x => x.ID == b.GradeID)?.Title;
            v.Subject = store.Subjects.Find(x => x.ID == b.SubjectsID)?.Title;
            (v.OwnerName, v.OwnerMobile, v.OwnerEmail, v.OwnerCity) = (owner?.Name, owner?.Mobile, owner?.Email, CityName(owner?.CityID ?? 0));
            v.IsFavourite = store.Favourites.Contains((userId, b.ID));
            v.TotalNo = total;
            v.Pricestr = Price(b);
            var days = (int)(DateTime.Now - b.Created).TotalDays;
            v.Datetimeago = days == 0 ? "today" : days == 1 ? "1 day ago" : $"{days} days ago";
            v.ShortDescription = b.Description?.Length > 60 ? b.Description[..60] + "..." : b.Description;
            return v;
        }
        IResult Page(HttpRequest r, IEnumerable<Book> books, int pageno, int noofrows, int userId = 0)
        {
            var all = books.OrderByDescending(b => b.ID).ToList();
            var page = all.Skip(Math.Max(pageno - 1, 0) * PageSize).Take(Math.Max(noofrows, 0)).Select(b => View(r, b, userId, all.Count)).ToList();
            return Json(page.Count == 0 ? null : page);
        }
        string Images(string list) => Names(list).Length == 0 ? "default.png" : string.Join(",", Names(list));

        // Lookups: always arrays.
        app.MapGet("/Api/Lookup/GetCityies", (int cid) => Json(store.Cities.Where(c => c.CountryID == cid)));
        app.MapGet("/Api/Lookup/GetSubjects", () => Json(store.Subjects));
        app.MapGet("/Api/Lookup/GetGrades", () => Json(store.Grades));
        app.MapGet("/Api/Classifications/GetMainClass", () => Json(store.MainClassifications));
        app.MapGet("/Api/Classifications/GetClass", (int x) => Json(store.Classifications.Where(c => x == 0 || c.MainClassificationID == x)));
        app.MapGet("/Api/Lookup/SearchSchools", (string srch, int pageno, int noofrows) => Json(store.Schools
            .Where(s => s.Contains((srch ?? "").Trim(), StringComparison.OrdinalIgnoreCase))
            .Skip(Math.Max(pageno - 1, 0) * noofrows).Take(noofrows)));

        // App data, adverts, notifications, logs.
        app.MapGet("/Api/App/GetAppData", () => Json(store.AppData));
        app.MapGet("/Api/App/GetAdvs", (HttpRequest r) => Json(store.Advertisements.Count == 0 ? null
            : store.Advertisements.Select(a => new Advertisement { ImagePath = Url(r, "images/" + a.ImagePath), Title = a.Title })));
        app.MapGet("/Api/Notification/GetNotifications", (string userid) =>
        {
            var mine = store.Notifications.Where(n => n.UserID == Int(userid)).Reverse().ToList();
            return Json(mine.Count == 0 ? null : mine);
        });
        foreach (var (path, list) in new[] { ("InserLog", store.Logs), ("InserError", store.Errors) })
            app.MapPost("/Api/App/" + path, async (HttpRequest r) => { list.Add(await Body<JToken>(r)); return Json(true); });

        // Customers.
        app.MapPost("/Api/Customer/InsertTmpCustomer", async (HttpRequest r) =>
        {
            var p = await Body<Person>(r);
            store.Pending.RemoveAll(x => Same(x.Email, p.Email));
            store.Pending.Add(p);
            return Json(true);
        });
        app.MapPost("/Api/Customer/InsertCustomer", async (HttpRequest r) =>
        {
            var p = await Body<Person>(r);
            (p.Email, p.Password, p.Mobile, p.Name) = (p.Email?.Trim(), p.Password?.Trim(), p.Mobile?.Trim(), p.Name?.Trim());
            if (string.IsNullOrEmpty(p.Email) || string.IsNullOrEmpty(p.Password)
                || store.Customers.Any(c => Same(c.Email, p.Email) || Same(c.Mobile, p.Mobile)))
                return Json(0);
            p.ID = store.NextId();
            p.City = CityName(p.CityID);
            store.Customers.Add(p);
            store.Pending.RemoveAll(x => Same(x.Email, p.Email));
            return Json(p.ID);
        });
        app.MapGet("/Api/Customer/ChkEmailExist", (string email) => Json(store.Customers.Any(c => Same(c.Email, email))));
        app.MapGet("/Api/Customer/ChkMobileExist", (string mob) => Json(store.Customers.Any(c => Same(c.Mobile, mob))));
        app.MapPost("/Api/Customer/GetAccount", async (HttpRequest r) =>
        {
            var p = await Body<Person>(r);
            var c = store.Customers.Find(c => Same(c.Email, p?.Email) && c.Password == p.Password?.Trim());
            if (c == null) return Json(null);
            var answer = c.Copy();
            answer.Password = null;
            return Json(answer);
        });
        app.MapPost("/Api/Customer/UpdateCustomer", async (HttpRequest r) =>
        {
            var p = await Body<Person>(r);
            var c = Customer(p.ID);
            if (c == null) return Json(false);
            if (p.Name != null) c.Name = p.Name.Trim();
            if (p.CityID > 0) (c.CityID, c.City) = (p.CityID, CityName(p.CityID));
            return Json(true);
        });
        app.MapPost("/Api/Customer/ChangePassword", async (HttpRequest r) =>
        {
            var p = await Body<Person>(r);
            var c = Customer(p.ID);
            if (c == null || string.IsNullOrWhiteSpace(p.Password)) return Json(false);
            c.Password = p.Password.Trim();
            return Json(true);
        });
        app.MapPost("/Api/Customer/ForgetPassword", async (HttpRequest r) =>
        {
            var email = (await Body<Person>(r))?.Email;
            var c = store.Customers.Find(c => Same(c.Email, email));
            if (c == null) return Json(false);
            app.Logger.LogInformation("ForgetPassword: e-mailed the password of customer {ID} to {Email}", c.ID, c.Email);
            return Json(true);
        });

        // Books.
        app.MapGet("/Api/Book/GetLatestBooks", (HttpRequest r, int pageno, int noofrows) => Page(r, store.Books, pageno, noofrows));
        app.MapGet("/Api/Book/SearchBooks", (HttpRequest r, string srch, int pageno, int noofrows) =>
            Page(r, store.Books.Where(b => Matches(b, srch)), pageno, noofrows));
        app.MapPost("/Api/Book/FilterBook", async (HttpRequest r, int pageno, int noofrows) =>
        {
            var f = await Body<BookFilter>(r);
            return Page(r, store.Books.Where(b => Passes(b, f)), pageno, noofrows);
        });
        app.MapGet("/Api/Book/GetCustomerBooks", (HttpRequest r, int custid, int pageno, int noofrows) =>
            Page(r, store.Books.Where(b => b.OwnerID == custid), pageno, noofrows, custid));
        app.MapGet("/Api/Book/GetCustomerFavs", (HttpRequest r, int custid, int pageno, int noofrows) =>
            Page(r, store.Books.Where(b => store.Favourites.Contains((custid, b.ID))), pageno, noofrows, custid));
        app.MapGet("/Api/Book/GetBookDetails", (HttpRequest r, string id, string userid) =>
        {
            var b = store.Books.Find(b => b.ID == Int(id));
            return Json(b == null ? null : View(r, b, Int(userid), 0));
        });
        app.MapGet("/Api/Book/GetBookByISBN", (string isbn) =>
        {
            var b = store.Books.LastOrDefault(b => Same(b.SerialNo, isbn));
            return Json(b == null ? null : new BookISBN { title = b.Title, edition = b.Edition, publisher = b.Publisher });
        });
        app.MapPost("/Api/Book/InsertBook", async (HttpRequest r) =>
        {
            var b = await Body<Book>(r);
            if (b == null || string.IsNullOrWhiteSpace(b.Title) || Customer(b.OwnerID) == null) return Json(false);
            (b.ID, b.Created, b.BookImagesString) = (store.NextId(), DateTime.Now, Images(b.BookImagesString));
            store.Books.Add(b);
            // "You will be notified when the book is available": each request for this serial number gets a notification.
            foreach (var q in store.Requests.Where(q => Same(q.ISBN, b.SerialNo)))
                store.Notifications.Add(new Notification { UserID = q.UserID, Description = $"The book you requested is available: {b.Title}",
                    DattStr = b.Created.ToString("yyyy-MM-dd HH:mm"), URL = Url(r, "books/index") });
            return Json(true);
        });
        app.MapPost("/Api/Book/UpdateBook", async (HttpRequest r) =>
        {
            var b = await Body<Book>(r);
            var i = store.Books.FindIndex(s => s.ID == b?.ID && s.OwnerID == b.OwnerID);
            if (i < 0 || string.IsNullOrWhiteSpace(b.Title)) return Json(false);
            (b.Created, b.BookImagesString) = (store.Books[i].Created, Images(b.BookImagesString));
            store.Books[i] = b;
            return Json(true);
        });
        app.MapGet("/Api/Book/DeleteCustomerBook", (int custid, int bid) =>
        {
            var deleted = store.Books.RemoveAll(b => b.ID == bid && b.OwnerID == custid) > 0;
            if (deleted) store.Favourites.RemoveWhere(f => f.Book == bid);
            return Json(deleted);
        });
        app.MapGet("/Api/Book/InserCustomerFav", (int custid, int bid, bool fav) =>
        {
            if (Customer(custid) == null || !store.Books.Any(b => b.ID == bid)) return Json(false);
            if (fav) store.Favourites.Add((custid, bid)); else store.Favourites.Remove((custid, bid));
            return Json(true);
        });

        // Uploads: every multipart part "file" is saved under a new unique name; the answer is the name(s) as a JSON string.
        async Task<IResult> Upload(HttpRequest r)
        {
            var names = new List<string>();
            foreach (var f in r.HasFormContentType ? (await r.ReadFormAsync()).Files.GetFiles("file") : new List<IFormFile>())
            {
                var ext = Path.GetExtension(f.FileName.Trim('"'));
                var name = Guid.NewGuid().ToString("N") + (ext.Length is > 1 and <= 5 && ext.Skip(1).All(char.IsLetterOrDigit) ? ext.ToLowerInvariant() : ".jpg");
                using (var s = File.Create(Path.Combine(imageDir, name))) await f.CopyToAsync(s);
                names.Add(name);
            }
            return Json(names.Count == 0 ? "err" : string.Join(",", names));
        }
        foreach (var path in new[] { "SaveBookImage", "UpdateBookImage" })
            app.MapPost("/Api/Book/" + path, Upload);
        app.MapGet("/images/{name}", (string name) =>
        {
            var file = Path.Combine(imageDir, name);
            if (name == "default.png") return Results.File(BlankPng, "image/png");
            if (name != Path.GetFileName(name) || !File.Exists(file)) return Results.NotFound();
            return Results.File(file, new FileExtensionContentTypeProvider().TryGetContentType(name, out var type) ? type : "application/octet-stream");
        });

        // Requests.
        app.MapGet("/Api/Book/GetCustomerRequests", (string userid) =>
        {
            var mine = store.Requests.Where(q => q.UserID == Int(userid)).ToList();
            return Json(mine.Count == 0 ? null : mine);
        });
        app.MapPost("/Api/Book/InsertRequest", async (HttpRequest r) =>
        {
            var q = await Body<Request>(r);
            if (q == null || string.IsNullOrWhiteSpace(q.ISBN) || Customer(q.UserID) == null) return Json(false);
            q.ID = store.NextId();
            store.Requests.Add(q);
            return Json(true);
        });
        // The client always sends userid=0 and the ISBN unescaped: the request is found by its id.
        app.MapGet("/Api/Book/DeleteCustomerRequest", (string id) => Json(store.Requests.RemoveAll(q => q.ID == Int(id)) > 0));

        // The catalogue page the app's WebPage shows; a tapped book calls back into the app with its id.
        app.MapGet("/books/index", () => Results.Content("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>Books Market</title></head><body>\n<h1>Books Market</h1>\n<ul>\n"
            + string.Concat(store.Books.OrderByDescending(b => b.ID).Select(b =>
                $"<li><a href=\"#\" onclick=\"invokeCSCode({b.ID})\">{WebUtility.HtmlEncode(b.Title)}</a> {WebUtility.HtmlEncode(Price(b))}</li>\n"))
            + "</ul>\n</body></html>\n", "text/html; charset=utf-8"));
    }
}
