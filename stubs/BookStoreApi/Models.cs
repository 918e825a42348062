// Stands in for the phone app's REST server: the records it keeps and answers, named as the client's
// BookStore.Model properties, and its in-memory store seeded from
// BookStoreApi.seed.json.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BookStoreApi;

public class Lookup { public int ID { get; set; } public string Title { get; set; } }
public class City : Lookup { public int CountryID { get; set; } }
public class Grades : Lookup { public string TitleAr { get; set; } }
public class Subjects : Lookup { public string TitleAr { get; set; } }
public class BookMainClassifiation : Lookup { }
public class BookClassifiation : Lookup { public int MainClassificationID { get; set; } }
public class AppData { public string AndroidUrl { get; set; } public string IosURL { get; set; } public string SupportNo { get; set; } public string UserAgrrement { get; set; } }
public class Advertisement { public string ImagePath { get; set; } public string Title { get; set; } }
public class BookISBN { public string title { get; set; } public string edition { get; set; } public string publisher { get; set; } }
public class Request { public int ID { get; set; } public string ISBN { get; set; } public string Title { get; set; } public int UserID { get; set; } }

public class Notification
{
    public string Description { get; set; }
    public string DattStr { get; set; }
    public string URL { get; set; }
    [JsonIgnore] public int UserID { get; set; }
}

public class Person
{
    public int ID { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public string Password { get; set; }
    public string Mobile { get; set; }
    public int CityID { get; set; }
    public string City { get; set; }
    public Person Copy() => (Person)MemberwiseClone();
}

public class BookFilter
{
    public string MainClass { get; set; }
    public string Classification { get; set; }
    public string Grade { get; set; }
    public string Subject { get; set; }
    public string Status { get; set; }
    public string City { get; set; }
    public string Schoolname { get; set; }
    public float lessthan { get; set; } = -1;
    public float Greaterthan { get; set; } = -1;
    public string Searchfor { get; set; }
}

public class Book
{
    public int ID { get; set; }
    public string Title { get; set; }
    public string SerialNo { get; set; }
    public int MainClassificationID { get; set; }
    public string MainClassification { get; set; }
    public int ClassificationID { get; set; }
    public string Classification { get; set; }
    public int GradeID { get; set; }
    public string Grade { get; set; }
    public int SubjectsID { get; set; }
    public string Subject { get; set; }
    public int StatusID { get; set; }
    public string Publisher { get; set; }
    public string Edition { get; set; }
    public float Price { get; set; }
    public string Description { get; set; }
    public int OwnerID { get; set; }
    public string SchoolName { get; set; }
    public string Cuurency { get; set; }
    public string BookImagesString { get; set; }
    public string[] BookImages { get; set; }
    public string ImagePath { get; set; }
    public bool IsFavourite { get; set; }
    public int TotalNo { get; set; }
    public string OwnerName { get; set; }
    public string OwnerMobile { get; set; }
    public string OwnerEmail { get; set; }
    public string OwnerCity { get; set; }
    public string Pricestr { get; set; }
    public string Datetimeago { get; set; }
    public string ShortDescription { get; set; }
    [JsonIgnore] public DateTime Created { get; set; }
    public Book Copy() => (Book)MemberwiseClone();
}

public class Store
{
    // Seeded from the data file.
    public List<City> Cities { get; set; } = new();
    public List<BookMainClassifiation> MainClassifications { get; set; } = new();
    public List<BookClassifiation> Classifications { get; set; } = new();
    public List<Grades> Grades { get; set; } = new();
    public List<Subjects> Subjects { get; set; } = new();
    public List<string> Schools { get; set; } = new();
    public AppData AppData { get; set; }
    public List<Advertisement> Advertisements { get; set; } = new();
    // Kept as the client sends them.
    public List<Person> Customers { get; } = new();
    public List<Person> Pending { get; } = new();
    public List<Book> Books { get; } = new();
    public HashSet<(int User, int Book)> Favourites { get; } = new();
    public List<Request> Requests { get; } = new();
    public List<Notification> Notifications { get; } = new();
    public List<JToken> Logs { get; } = new();
    public List<JToken> Errors { get; } = new();

    int lastId;
    public int NextId() => ++lastId;
    public static Store Load(string path) => JsonConvert.DeserializeObject<Store>(File.ReadAllText(path));
}
