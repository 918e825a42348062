/*
 * Holds the server address and the relative request paths of the book store's HTTP API as string
 * constants. Paths that end in '=' are incomplete queries: a caller appends the value, such as an
 * id or a search term. Paths without a query are used as they stand.
 */
namespace BookStore.Constants
{
    public class ApiConstants
    {
        /// <summary>
        /// Unlike the paths below, this is a static field, not a const, so it can be reassigned at
        /// run time. It ends in '/' and the paths start without one, so plain concatenation of the
        /// two gives a single separator.
        /// </summary>
        public static string BaseWCFUrl = "http://203.0.113.10:9092/Api/";
        /// <summary>
        /// Already carries a complete query, so any extra parameter has to be joined with '&amp;'
        /// rather than '?'.
        /// </summary>
        public const string GetSubjects = "Lookup/GetSubjects?x=0";
        public const string GetGrades = "Lookup/GetGrades";
        public const string GetMainClassification = "Classifications/GetMainClass";
        /// <summary>
        /// Example: appending 5 gives 'Classifications/GetClass?x=5'.
        /// </summary>
        public const string GeClassification = "Classifications/GetClass?x=";
        public const string SaveBookFiles = "Book/SaveBookImages?ownerid=";
        public const string SaveBookFile = "Book/SaveBookImage?ownerid=";
        /// <summary>
        /// Holds the same path as AddBook, so either name reaches the same endpoint.
        /// </summary>
        public const string SaveBook = "Book/InsertBook";
        public const string SearchBook = "Book/SearchBooks?srch=";
        public const string GetLatestBook = "Book/GetLatestBooks?pageno=";
        public const string FilterBook = "Book/FilterBook?pageno=";
        public const string getBook = "Book/GetBookDetails?id=";
        public const string AddBook = "Book/InsertBook";
        /// <summary>
        /// A full absolute address, not a path relative to BaseWCFUrl, and static so it can be
        /// reassigned.
        /// </summary>
        public static string GetLatestBooksURL = "http://203.0.113.10:9092/books/index";
        public const string GetShareEndpoint = "App/GetShareURl";
        public const string AddFavEndpoint = "Book/InserCustomerFav?custid=";
        public const string SearchSchools = "Lookup/SearchSchools?srch=";
        public const string GetCities = "Lookup/GetCityies?cid=";

        public const string GetMyBooks = "Book/GetCustomerBooks?custid=";
        public const string DeleteBook = "Book/DeleteCustomerBook?custid=";
        public const string UpdateBook = "Book/UpdateBook";
        public const string GetFavBooks = "Book/GetCustomerFavs?custid=";
        public const string UpdateBookImages = "Book/UpdateBookImages?ownerid=";
        public const string UpdateBookImage = "Book/UpdateBookImage?ownerid=";
        public const string Login = "Customer/GetAccount";
        public const string chkmobile = "Customer/ChkMobileExist?mob=";
        public const string chkemail = "Customer/ChkEmailExist?email=";
        public const string InsertCustomer = "Customer/InsertCustomer";
        public const string InsertTmpCustomer = "Customer/InsertTmpCustomer";
        public const string GetAppData = "App/GetAppData";
        public const string InsertFeedBack = "App/InsertFeedBack";
        public const string SaveDevice = "App/SaveDvice?id=";
        public const string InsertLog = "App/InserLog";
        public const string InsertError = "App/InserError";
        public const string GetADV = "App/GetAdvs";
        public const string GetNotifications = "Notification/GetNotifications?userid=";
        public const string UpdateCustomerData = "Customer/UpdateCustomer";
        public const string UpdateTmpCustomerData = "Customer/UpdateCustomer";
        public const string UpdateCustomerPassword = "Customer/ChangePassword";
        public const string ForgetPassword = "Customer/ForgetPassword";

        public const string GetBookByISBN = "Book/GetBookByISBN?isbn=";
        public const string GetCustomerRequests = "Book/GetCustomerRequests?userid=";
        public const string InsertRequest = "Book/InsertRequest";
        public const string DeleteCustomerRequest = "Book/DeleteCustomerRequest?isbn=";
    }
}
