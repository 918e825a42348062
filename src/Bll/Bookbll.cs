/*
 * Gives the app's views one object for book and request data: a fixed in-memory list of sample
 * books, plus async calls that build query-string URLs from ApiConstants and send them through a
 * GenericRepository or, for image uploads, a new HttpClient. The list reads for search, latest,
 * own and favourite books replace the shared Booklstt collection, and the request listing replaces
 * RequestLstt, so a bound view picks up the newest result. When a read gets a null response, the
 * previous collection stays in place. The write, delete and filter calls catch every exception and
 * answer false or null, but the list and detail reads let exceptions reach the caller. Image
 * uploads post multipart form data and return the server's JSON string, or the text "err".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using BookStore.Constants;
using BookStore.Extensions;
using BookStore.Model;
using BookStore.Repository;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;

namespace BookStore.Bll
{
    /// <summary>
    /// Derives from BaseBll, which supplies the OnPropertyChanged used by both collection setters.
    /// One instance keeps its latest book and request results between calls, so every list read on
    /// it shares the same two collections.
    /// </summary>
    public class Bookbll : BaseBll
    {
        /// <summary>
        /// Backing field for Booklstt. It stays null until a caller assigns the property or a list
        /// read gets a non-null response.
        /// </summary>
        ObservableCollection<Book> _books;
        /// <summary>
        /// Backing field for RequestLstt. Only GetCustomerRequests or a direct assignment fills it;
        /// until then it is null.
        /// </summary>
        ObservableCollection<Request> _requests;
        /// <summary>
        /// Replaced wholesale, not edited in place. The setter raises a change under the name
        /// "Booklstt", so views bound to the property see the new collection. That string must stay
        /// equal to the property name.
        /// </summary>
        public ObservableCollection<Book> Booklstt
        {
            get
            {
                return _books;
            }
            set
            {
                _books = value;
                OnPropertyChanged("Booklstt");

            }
        }
        /// <summary>
        /// Same pattern as Booklstt. The notified name "RequestLstt" must match the property name
        /// for bindings to refresh.
        /// </summary>
        public ObservableCollection<Request> RequestLstt
        {
            get
            {
                return _requests;
            }
            set
            {
                _requests = value;
                OnPropertyChanged("RequestLstt");

            }
        }
        /// <summary>
        /// Builds 14 hard-coded books on every call, with no network access, then pages them. no is
        /// the page size and skp the number of items to skip; when no is 0 there is no paging and
        /// skp is ignored. IDs repeat (ID 1 appears four times), so an ID alone does not pick out
        /// one book in this list.
        /// </summary>
        public List<Book> GetAllBooksStatic(int skp = 0, int no = 0)
        {
            var lstt = new List<Book>();
            // Most entries set Classification as text and leave MainClassification and the numeric
            // ID fields unset. Code that shows these books must cope with either set of fields
            // being empty.
            lstt.Add(new Book()
            {
                ID = 1,
                Title = "health care Managment",
                IsAcademic = true,
                Classification = "دراسية",
                Edition = "second",
                BookAcademicType = Book.AcademicPath.International,
                Grade = "Grade1",
                Subject = "Scince",
                Price = 40,
                SerialNo = "123123213123123123123123",
                ImagePath = "https://images.unsplash.com/photo-1530453029958-05ad3266af54?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=737&q=80",
            });
            // Only this entry and its copy further down carry Description, MainClassification,
            // MainClassificationID, ClassificationID, GradeID and SubjectsID. They are also the
            // only entries whose BookImages differ from their ImagePath.
            lstt.Add(new Book()
            {
                ID = 1,
                Title = "Reading Street Common Code health care Managment",
                IsAcademic = true,
                MainClassification = "دراسية",

                MainClassificationID = 1,
                Edition = "second",
                BookAcademicType = Book.AcademicPath.International,
                Grade = "Grade1",
                Subject = "Scince",
                Description = "كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة ",
                Price = 40,
                ClassificationID = 1,
                Classification = "النترناشونال",
                GradeID = 1,
                SubjectsID = 1,
                SerialNo = "123123213123123123123123",
                ImagePath = "https://www.pexels.com/photo/yellow-and-orange-flowers-2317919/",
                BookImages = new string[] { "https://news.example/NewsImages/fees20.jpg", "https://www.pexels.com/photo/seaside-994605", "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80" }
            });
            lstt.Add(new Book()
            {
                ID = 2,
                Title = "health care Managment",
                IsAcademic = true,
                Classification = "دراسية",
                Edition = "second",
                BookAcademicType = Book.AcademicPath.International,
                Grade = "Grade1",
                Subject = "Scince",
                Price = 40,
                SerialNo = "123123213123123123123123",
                ImagePath = "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80",
                BookImages = new string[] { "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80", "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80", "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80" }
            });
            lstt.Add(new Book()
            {
                ID = 3,
                Title = "health care Managment",
                IsAcademic = true,
                Classification = "دراسية",
                Edition = "second",
                BookAcademicType = Book.AcademicPath.International,
                Grade = "Grade1",
                Subject = "Scince",
                Price = 40,
                SerialNo = "123123213123123123123123",
                ImagePath = "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80",
                BookImages = new string[] { "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80", "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80", "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80" }
            });
            lstt.Add(new Book()
            {
                ID = 4,
                Title = "health care Managment",
                IsAcademic = true,
                Classification = "دراسية",
                Edition = "second",
                BookAcademicType = Book.AcademicPath.International,
                Grade = "Grade1",
                Subject = "Scince",
                Price = 40,
                SerialNo = "123123213123123123123123",
                ImagePath = "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80",
                BookImages = new string[] { "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80", "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80", "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80" }
            });
            // This entry and the next leave BookImages unset, so reading it for these books gives
            // Book's default value.
            lstt.Add(new Book()
            {
                ID = 5,
                Title = "health care Managment",
                IsAcademic = true,
                Classification = "دراسية",
                Edition = "second",
                BookAcademicType = Book.AcademicPath.International,
                Grade = "Grade1",
                Subject = "Scince",
                Price = 40,
                SerialNo = "123123213123123123123123",
                ImagePath = "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80",
            });
            lstt.Add(new Book()
            {
                ID = 6,
                Title = "health care Managment",
                IsAcademic = true,
                Classification = "دراسية",
                Edition = "second",
                BookAcademicType = Book.AcademicPath.International,
                Grade = "Grade1",
                Subject = "Scince",
                Price = 40,
                SerialNo = "123123213123123123123123",
                ImagePath = "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80",
            });
            // From here the seven entries above repeat in the same order, which brings the list to
            // 14 items.
            lstt.Add(new Book()
            {
                ID = 1,
                Title = "health care Managment",
                IsAcademic = true,
                Classification = "دراسية",
                Edition = "second",
                BookAcademicType = Book.AcademicPath.International,
                Grade = "Grade1",
                Subject = "Scince",
                Price = 40,
                SerialNo = "123123213123123123123123",
                ImagePath = "https://images.unsplash.com/photo-1530453029958-05ad3266af54?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=737&q=80",
            });
            lstt.Add(new Book()
            {
                ID = 1,
                Title = "Reading Street Common Code health care Managment",
                IsAcademic = true,
                MainClassification = "دراسية",

                MainClassificationID = 1,
                Edition = "second",
                BookAcademicType = Book.AcademicPath.International,
                Grade = "Grade1",
                Subject = "Scince",
                Description = "كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة كتاب جديد بحالة ممتازة ",
                Price = 40,
                ClassificationID = 1,
                Classification = "النترناشونال",
                GradeID = 1,
                SubjectsID = 1,
                SerialNo = "123123213123123123123123",
                ImagePath = "https://www.pexels.com/photo/yellow-and-orange-flowers-2317919/",
                BookImages = new string[] { "https://news.example/NewsImages/fees20.jpg", "https://www.pexels.com/photo/seaside-994605", "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80" }
            });
            lstt.Add(new Book()
            {
                ID = 2,
                Title = "health care Managment",
                IsAcademic = true,
                Classification = "دراسية",
                Edition = "second",
                BookAcademicType = Book.AcademicPath.International,
                Grade = "Grade1",
                Subject = "Scince",
                Price = 40,
                SerialNo = "123123213123123123123123",
                ImagePath = "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80",
                BookImages = new string[] { "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80", "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80", "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80" }
            });
            lstt.Add(new Book()
            {
                ID = 3,
                Title = "health care Managment",
                IsAcademic = true,
                Classification = "دراسية",
                Edition = "second",
                BookAcademicType = Book.AcademicPath.International,
                Grade = "Grade1",
                Subject = "Scince",
                Price = 40,
                SerialNo = "123123213123123123123123",
                ImagePath = "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80",
                BookImages = new string[] { "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80", "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80", "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80" }
            });
            lstt.Add(new Book()
            {
                ID = 4,
                Title = "health care Managment",
                IsAcademic = true,
                Classification = "دراسية",
                Edition = "second",
                BookAcademicType = Book.AcademicPath.International,
                Grade = "Grade1",
                Subject = "Scince",
                Price = 40,
                SerialNo = "123123213123123123123123",
                ImagePath = "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80",
                BookImages = new string[] { "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80", "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80", "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80" }
            });
            lstt.Add(new Book()
            {
                ID = 5,
                Title = "health care Managment",
                IsAcademic = true,
                Classification = "دراسية",
                Edition = "second",
                BookAcademicType = Book.AcademicPath.International,
                Grade = "Grade1",
                Subject = "Scince",
                Price = 40,
                SerialNo = "123123213123123123123123",
                ImagePath = "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80",
            });
            lstt.Add(new Book()
            {
                ID = 6,
                Title = "health care Managment",
                IsAcademic = true,
                Classification = "دراسية",
                Edition = "second",
                BookAcademicType = Book.AcademicPath.International,
                Grade = "Grade1",
                Subject = "Scince",
                Price = 40,
                SerialNo = "123123213123123123123123",
                ImagePath = "https://images.unsplash.com/photo-1485470733090-0aae1788d5af?ixlib=rb-1.2.1&ixid=eyJhcHBfaWQiOjEyMDd9&auto=format&fit=crop&w=791&q=80",
            });
            // A page size of zero returns the whole list. For example, skp=5 with no=0 still
            // yields all 14 books.
            if (no == 0)
            {
                return lstt;
            }
            // Skip, then Take. With skp=4 and no=4 this gives indexes 4 to 7 (IDs 4, 5, 6, 1).
            // With skp=12 and no=5 it gives only the last two. A skp past the end, or a negative
            // no, gives an empty list.
            return lstt
                  .Skip(skp)
                  .Take(no)
                  .ToList();
        }
        /// <summary>
        /// A single repository instance serves every call that goes through GetAsync or PostAsync.
        /// The image uploads do not use it; they build their own HttpClient.
        /// </summary>
        GenericRepository _genericRepository = new GenericRepository();


        #region Host
        /// <summary>
        /// The search text is escaped with Uri.EscapeDataString, and null is treated as empty, so
        /// "math 101" goes out as "math%20101". pageno and no follow as query parameters. A
        /// non-null response replaces Booklstt. On null, the method returns the previous Booklstt,
        /// which may be null if nothing was loaded. Exceptions from GetAsync are not caught here.
        /// </summary>
        public async Task<IEnumerable<Book>> SearchBooks(string srch, int pageno = 0, int no = 0)
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.SearchBook + Uri.EscapeDataString(srch ?? string.Empty) + "&pageno=" + pageno + "&noofrows=" + no;
            var response = await _genericRepository.GetAsync<List<Book>>(URL, "");
            if (response != null)
            {
                Booklstt = response.ToObservableCollection();
            }
            return Booklstt;
        }
        /// <summary>
        /// The page number is appended straight after the GetLatestBook constant. For example,
        /// pageno=2 and no=10 produce ...GetLatestBook2&amp;noofrows=10. Booklstt is replaced or
        /// kept just as in SearchBooks.
        /// </summary>
        public async Task<IEnumerable<Book>> GetLatesBooks(int pageno = 0, int no = 0)
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.GetLatestBook + pageno + "&noofrows=" + no;
            var response = await _genericRepository.GetAsync<List<Book>>(URL, "");
            if (response != null)
            {
                Booklstt = response.ToObservableCollection();
            }
            return Booklstt;
        }
        /// <summary>
        /// Posts the filter object as the request body, with paging in the query string. Unlike the
        /// other list reads, it returns the server's sequence directly and never touches Booklstt.
        /// A null response and any exception both give null, so callers cannot tell them apart and
        /// must check for null.
        /// </summary>
        public async Task<IEnumerable<Book>> FilterBooks(BookFilter f, int pageno = 0, int no = 0)
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.FilterBook + pageno + "&noofrows=" + no;
            try
            {
                // Typed as IEnumerable<Book>, so the caller gets whatever sequence the repository
                // produced, not an ObservableCollection.
                var response = await _genericRepository.PostAsync<BookFilter, IEnumerable<Book>>(URL, f, "");
                if (response != null)
                {
                    return response;
                }
                return null;

            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// id and userid go into the query string as given. There is no catch, so failures from
        /// GetAsync reach the caller, and its result is returned as is.
        /// </summary>
        public async Task<Book> GetBookDetails(string id, string userid)
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.getBook + id + "&userid=" + userid;
            return await _genericRepository.GetAsync<Book>(URL, "");
        }

        /// <summary>
        /// Pages the books for custid and replaces Booklstt on a non-null response, as SearchBooks
        /// does. On a null response it returns the earlier list, which may come from a different
        /// query.
        /// </summary>
        public async Task<IEnumerable<Book>> GetMyBooks(string custid, int pageno, int no)
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.GetMyBooks + custid + "&pageno=" + pageno + "&noofrows=" + no;
            var response = await _genericRepository.GetAsync<List<Book>>(URL, "");
            if (response != null)
            {
                Booklstt = response.ToObservableCollection();
            }
            return Booklstt;
        }

        /// <summary>
        /// Posts the book as the body and returns the server's bool. Any exception thrown by
        /// PostAsync becomes false, so false covers both a server refusal and a failed call.
        /// </summary>
        public async Task<bool> InsertBook(Book b)
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.SaveBook;
            try
            {
                return await _genericRepository.PostAsync<Book, bool>(URL, b, "");
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Same contract as InsertBook, sent to the UpdateBook endpoint: the server's bool, or
        /// false when the call throws.
        /// </summary>
        public async Task<bool> UpdateBook(Book b)
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.UpdateBook;
            try
            {
                return await _genericRepository.PostAsync<Book, bool>(URL, b, "");
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Uploads all files for ownerid in one multipart POST. Each part uses the field name
        /// "file" and the file's full Path as its file name, both wrapped in quotes by hand. On a
        /// success status the body is read and JSON-deserialized to a string, so a body of
        /// "\"abc\"" yields abc. A non-success status returns "err".
        /// </summary>
        public async Task<string> InsertBookImages(int ownerid, ObservableCollection<MediaFile> files)
        {
            // A failed upload answers "err".
            string jsonResult = "err";
            // Disposed when the method returns, after the request has finished. Disposing the
            // multipart content also disposes the parts added to it and their streams.
            using var multiPartContent = new MultipartFormDataContent();
            // An empty collection still posts, just with no parts. GetStream runs here, outside
            // the try, so an error opening a file reaches the caller instead of turning into
            // "err".
            for(int i=0;i<files.Count;i++)
            {
                multiPartContent.Add(new StreamContent(files[i].GetStream()), "\"file\"", "\"" + files[i].Path + "\"");
            }
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.SaveBookFiles + ownerid;
            try
            {
                using (var client = new HttpClient())
                {
                    var response = await client.PostAsync(URL, multiPartContent);
                    if (response.IsSuccessStatusCode)
                    {
                        // jsonResult is overwritten with the raw body before deserializing. If
                        // DeserializeObject throws, the empty catch falls through and the raw
                        // body, not "err", is returned. After ConfigureAwait(false) the rest of
                        // the method may run off the calling thread; nothing after that point
                        // touches the bound collections.
                        jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        return JsonConvert.DeserializeObject<string>(jsonResult);
                    }

                }
            }
            catch (Exception)
            {
            }
            // Reached after a non-success status (the value is still "err") or after an exception
            // (the value is either "err" or the raw body).
            return jsonResult;

        }
        /// <summary>
        /// Single-file variant of InsertBookImages, sent to the SaveBookFile endpoint. The result
        /// rules are the same: the deserialized string on success, "err" on a non-success status,
        /// and the raw body if deserialization throws.
        /// </summary>
        public async Task<string> InsertBookImage(int ownerid, MediaFile file)
        {
            // A failed upload answers "err", which the callers store as the placeholder image.
            string jsonResult = "err";
            using var multiPartContent = new MultipartFormDataContent();
            // file.GetStream is called before the try, so a failure to open the file is not caught
            // here.
            multiPartContent.Add(new StreamContent(file.GetStream()), "\"file\"", "\"" + file.Path + "\"");
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.SaveBookFile + ownerid;
            try
            {
                using (var client = new HttpClient())
                {
                    var response = await client.PostAsync(URL, multiPartContent);
                    if (response.IsSuccessStatusCode)
                    {
                        jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        return JsonConvert.DeserializeObject<string>(jsonResult);
                    }

                }
            }
            catch (Exception)
            {
            }
            return jsonResult;

        }

        /// <summary>
        /// The deletion is sent as a GET with custid and bid in the query string. The server's bool
        /// is returned, and any exception becomes false.
        /// </summary>
        public async Task<bool> DeleteBook(string custid, string bid)
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.DeleteBook + custid + "&bid=" + bid;
            try
            {
                return await _genericRepository.GetAsync<bool>(URL, "");
            }
            catch (Exception)
            {

                return false;
            }
        }

        /// <summary>
        /// Sends the new files and places the urls string in the query after "&amp;urls=" without
        /// escaping. For example, ownerid 7 and urls "a" give ...UpdateBookImages7&amp;urls=a, so
        /// urls must already be valid inside a query string. Results are handled as in
        /// InsertBookImages.
        /// </summary>
        public async Task<string> UpdateBookImages(int ownerid,string urls, ObservableCollection<MediaFile> files)
        {
            // A failed upload answers "err".
            string jsonResult = "err";
            using var multiPartContent = new MultipartFormDataContent();
            // Same part layout as InsertBookImages: every file goes under the quoted field name
            // "file" with its quoted Path. The streams are opened outside the try.
            for (int i = 0; i < files.Count; i++)
            {
                multiPartContent.Add(new StreamContent(files[i].GetStream()), "\"file\"", "\"" + files[i].Path + "\"");
            }
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.UpdateBookImages+ownerid+"&urls="+urls;
            try
            {
                using (var client = new HttpClient())
                {
                    var response = await client.PostAsync(URL, multiPartContent);
                    if (response.IsSuccessStatusCode)
                    {
                        jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        // As in InsertBookImages, if deserialization fails, the raw body left in
                        // jsonResult is what the method returns.
                        return JsonConvert.DeserializeObject<string>(jsonResult);
                    }

                }
            }
            catch (Exception)
            {
            }
            return jsonResult;

        }
        /// <summary>
        /// Single-file variant of UpdateBookImages, without the urls parameter, sent to the
        /// UpdateBookImage endpoint. Results follow the same rules: the deserialized string, "err",
        /// or the raw body.
        /// </summary>
        public async Task<string> UpdateBookImage(int ownerid, MediaFile file)
        {
            // A failed upload answers "err", which the callers store as the placeholder image.
            string jsonResult = "err";
            using var multiPartContent = new MultipartFormDataContent();
            multiPartContent.Add(new StreamContent(file.GetStream()), "\"file\"", "\"" + file.Path + "\"");
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.UpdateBookImage + ownerid;
            try
            {
                using (var client = new HttpClient())
                {
                    var response = await client.PostAsync(URL, multiPartContent);
                    if (response.IsSuccessStatusCode)
                    {
                        jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        return JsonConvert.DeserializeObject<string>(jsonResult);
                    }

                }
            }
            catch (Exception)
            {
            }
            return jsonResult;

        }

        /// <summary>
        /// Pages favourites for custid and replaces Booklstt on a non-null response. Search,
        /// latest, my-books and favourites all share that one collection, so whichever call
        /// finishes last decides what a bound view shows.
        /// </summary>
        public async Task<IEnumerable<Book>> GetFavsBooks(string custid, int pageno, int no)
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.GetFavBooks + custid + "&pageno=" + pageno + "&noofrows=" + no;
            var response = await _genericRepository.GetAsync<List<Book>>(URL, "");
            if (response != null)
            {
                Booklstt = response.ToObservableCollection();
            }
            return Booklstt;
        }

        /// <summary>
        /// The ISBN goes into the URL unescaped, and the result is a BookISBN rather than a Book.
        /// There is no catch, so failures reach the caller.
        /// </summary>
        public async Task<BookISBN> GetBookByISBN(string ISBN)
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.GetBookByISBN + ISBN;
            return await _genericRepository.GetAsync<BookISBN>(URL, "");
        }

        /// <summary>
        /// The only method that fills RequestLstt. A null response keeps the previous list, which
        /// stays null until the first success.
        /// </summary>
        public async Task<IEnumerable<Request>> GetCustomerRequests(string custid)
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.GetCustomerRequests + custid;
            var response = await _genericRepository.GetAsync<List<Request>>(URL, "");
            if (response != null)
            {
                RequestLstt = response.ToObservableCollection();
            }
            return RequestLstt;
        }
        /// <summary>
        /// The URL carries isbn first, then id, then custid as userid, which is not the parameter
        /// order, so swapped arguments send the wrong values. It is a GET that returns the server's
        /// bool; exceptions become false.
        /// </summary>
        public async Task<bool> DeleteCustomerRequest(string isbn, string custid,string id)
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.DeleteCustomerRequest + isbn + "&id=" + id + "&userid=" + custid;
            try
            {
                return await _genericRepository.GetAsync<bool>(URL, "");
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Posts the request object as the body and returns the server's bool, or false if the call
        /// throws.
        /// </summary>
        public async Task<bool> InsertRequest(Request b)
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.InsertRequest;
            try
            {
                return await _genericRepository.PostAsync<Request, bool>(URL, b, "");
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
    }
}
