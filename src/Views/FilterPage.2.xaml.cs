/*
 * Code-behind for a book filter page: it fills the grade chips and city list, loads class and
 * subject data, and turns the user's choices into JSON lists for a filtered book search. The
 * constructor shows every grade from the data service. For library users it keeps only the
 * postgraduate and undergraduate grades, shows the stored library grade and starts CityList
 * without awaiting it. CityList fills _colleges from the REST service, sets isorignalCity, copies
 * matching City entries into filterCity and then calls SchoollCollege. OnSavefilter checks the
 * school and city choices, serializes school IDs and cities, stores the city label and calls
 * Filter. Readall searches with a filter string and may search once more when nothing comes back.
 */
using BookStore.Helpers;
using BookStore.Models;
using BookStore.Services;
using BookStore.ViewModels;
using Newtonsoft.Json;
using Plugin.Settings;
using Syncfusion.Buttons.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace BookStore.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterPage : BasePage
    {
        string filter = "true";
        /// <summary>
        /// All three IDs start as "0"; maincalssid is the value GetSubject receives when subjects
        /// are loaded.
        /// </summary>
        string maincategory = "0", category = "0", maincalssid = "0";
        IDataServices dataServices;
        List<BookUploadMainClassification> listMainClass;
        ObservableCollection<BookUploadSubClass> listBooksubCalss;
        ObservableCollection<BookUploadSubjectChapter> listCalssSubject;
        ObservableCollection<BookUploadSubjectChapter> ClassSubject = new ObservableCollection<BookUploadSubjectChapter>();
        ObservableCollection<BookUploadGrade> Classsubjectgrade = new ObservableCollection<BookUploadGrade>();
        List<TempGrade> listTempGrades;
        List<Books> ListofBooks;
        private readonly ObservableCollection<School> _colleges = new ObservableCollection<School>();
        private ObservableCollection<OtherValues> _status= StatusDropDownListValue.Get();
        /// <summary>
        /// CityList reads each entry of _cities as City to compare its CityId with the fetched city
        /// IDs.
        /// </summary>
        private ObservableCollection<OtherValues> _cities= CityListValue.Get();
        /// <summary>
        /// Read in the constructor; when true, OnSavefilter lets the user save without choosing a
        /// school.
        /// </summary>
        bool isOldUser;

        public Books selectedbook;
        ObservableCollection<TempGrade> FilterTempGrades = new ObservableCollection<TempGrade>();

        public FilterPage()
        {
            InitializeComponent();
            selectedbook = new Books();
            dataServices = DependencyService.Get<IDataServices>();
            this.BindingContext = this;
            chipGrades.ItemsSource = dataServices.FilterGrade();

            isOldUser = CrossSettings.Current.GetValueOrDefault(ActiveConstant.OLDUsers, false);

            if (IslibraryUserHelper.IsLibraryuser())
            {
                // Replaces the full grade list set above, so library users can pick only these two
                // grade IDs.
                chipGrades.ItemsSource = dataServices.FilterGrade().Where(x=>x.ID==GradeSubjectConstants.PostgraduateGradeID|| x.ID == GradeSubjectConstants.UnderGraduateGradeID);
                lblgrades.Text = CrossSettings.Current.GetValueOrDefault(eLearningConst.LibraryGrade, "");
                // CityList is async void, so the constructor returns before cities arrive, and its
                // errors are swallowed inside it.
                CityList();
            }

        }

        bool isorignalCity;
        async void CityList()
        {
            try
            {
                // Emptied first so a repeat call does not add the same cities twice.
                _colleges.Clear();

                IRestService restService = new RestService();
                var cities = await restService.GetCityNames();
                foreach (var cityItem in cities.ListofCity)
                {
                     _colleges.Add(new School
                    {
                        SchoolId = cityItem.ID,
                        SchoolName = cityItem.Value
                    });
                }


                // The setting holds comma-separated IDs, so "7,3" gives {"7","3"}; compared with
                // fetched IDs 3 and 7, SetEquals is true because order and duplicates are ignored.
                string[] arr = CrossSettings.Current.GetValueOrDefault(eLearningConst.LibraryCityID, "").Split(',');

                // Decides whether Readall retries a search that came back empty; when the stored
                // library cities are the returned cities no retry happens.
                isorignalCity = new HashSet<string>(arr).SetEquals(_colleges.Select(c => c.SchoolId.ToString()));

                // Each fetched city is checked against every entry of _cities, and each entry with
                // the same ID is added to filterCity.
                foreach (School city in _colleges)
                {
                    foreach (var item in _cities)
                    {
                        if ((item as City).CityId == city.SchoolId)
                        {
                            filterCity.Add(item as City);
                        }
                    }
                }
                // Called only after the city lists are filled; any failure before it skips this
                // call silently.
                SchoollCollege();
            }
            catch (Exception)
            {
            }
        }
        public async Task BookmainclassForStandard()
        {
            try
            {
                // The lists are reset to empty before the request, so a failed request leaves them
                // empty instead of holding earlier data.
                listMainClass = new List<BookUploadMainClassification>();
                listBooksubCalss = new ObservableCollection<BookUploadSubClass>();
                listTempGrades = new List<TempGrade>();
                listCalssSubject = new ObservableCollection<BookUploadSubjectChapter>();

                IRestService restService = new RestService();
                var GetMainCalssandCalssSub = await restService.GetBookStandardMainCalss();
                listMainClass = GetMainCalssandCalssSub.ListofMainClass;
                var GradeClassSub = GetMainCalssandCalssSub.ListofGrade;

                // Classes and subjects are converted through the data service, and subjects are
                // narrowed by maincalssid.
                listBooksubCalss = dataServices.GetCalss(GradeClassSub.ListofClass);
                listCalssSubject = dataServices.GetSubject(GradeClassSub.ListofSubject, maincalssid);
                listTempGrades = GradeClassSub.ListofTemmGrade;

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// A second search runs only outside test mode, when the first returns no books and the
        /// stored library cities differ from the fetched ones.
        /// </summary>
        public async void Readall(string filter)
        {

            try
            {
                ListofBooks = new List<Books>();
                IRestService restService = new RestService();


                ListofBooks = await restService.GetMainBookSearchFilters(filter);

                var isTest = CrossSettings.Current.GetValueOrDefault(ActiveConstant.IsTest, false);
                if (!isTest && ListofBooks.Count == 0 && !isorignalCity)
                {

                    // Label text such as "A; B" becomes ["A","B"] after semicolons turn into
                    // commas and spaces are removed.
                    city = JsonConvert.SerializeObject(lbcity.Text.Replace(";", ",").Replace(" ", "").Split(','));

                    filter = JsonConvert.SerializeObject(auth);

                    ListofBooks = await restService.GetMainBookSearchFilters(filter);

                 
                }





                // The spinner is hidden on success and in the catch, so it does not stay visible
                // when the search fails.
                HideSpinner(busyindicator);


            }
            catch (Exception ex)
            {
                HideSpinner(busyindicator);
            }


        }

        /// <summary>
        /// Stage marker for OnSavefilter: 0 during checks and school IDs, 1 during city text, 2
        /// during serialization, 3 from status onward; it is prefixed to the logged error message.
        /// </summary>
        int counter = 0;
        public object schoolID;
        string city = "0";
        public object cityID;
        public async void OnSavefilter(object sender, EventArgs e)
        {
            try
            {
                counter = 0;

                // Both checks throw before the spinner is shown; the catch below logs the message
                // and shows it to the user.
                if (!isOldUser && autoCompleteSchool.SelectedItem == null)
                {
                    // Thrown before ShowSpinner, so the catch shows this text as the alert and no
                    // spinner has appeared.
                    throw new Exception("Please select School/College. You need to select School/Collegee for filtering the books");
                }

                if (IslibraryUserHelper.IsLibraryuser() && lbcity.Text == "")
                {
                    throw new Exception("Please select City. You need to select City for filtering the books");
                }

                ShowSpinner(busyindicator);
                if (autoCompleteSchool.SelectedItem != null)
                {
                    var school = autoCompleteSchool.SelectedItem as School;
                    // SchoolId "12!15" splits into "12" and "15"; IDs held in schoolID are then
                    // appended and the list is serialized as a JSON array.
                    List<object> schoolIds = school.SchoolId.ToString().Split('!').ToList<object>();
                    foreach (var x in schoolID as List<object>)
                    {
                        schoolIds.Add(x);
                    }
                    schoolIDS = JsonConvert.SerializeObject(schoolIds);

                }

                counter = 1;

                if (!IslibraryUserHelper.IsLibraryuser())
                {
                    if (lbcity.Text != "")
                    {
                        // Several cities are separated by ";" in the label, while a single name
                        // becomes a one-item array with its spaces removed, so "New Town" gives
                        // ["NewTown"].
                        if (lbcity.Text.Contains(";"))
                        {
                            string[] cityNames = lbcity.Text.Replace(";", ",").Replace(" ", "").Split(',');
                            city = JsonConvert.SerializeObject(cityNames);
                        }
                        else
                        {
                            string[] collegeCityID = new string[] { lbcity.Text.Replace(" ", "") };
                            city = JsonConvert.SerializeObject(collegeCityID);
                        }
                    }
                   

                }

                counter = 2;

                // city is set to the JSON form of cityID read as a list of ints; the label text is
                // saved to settings on the next line.
                city = JsonConvert.SerializeObject(cityID as List<int>);
                CrossSettings.Current.AddOrUpdateValue(ActiveConstant.Filterlbcity, lbcity.Text);
                counter = 3;

                // When both the current and original states are "Student", LibraryStat is empty;
                // otherwise it takes originalstatus.
                if (clrorignalstate == "Student" && originalstatus == "Student")
                {
                    LibraryStat = "";
                }
                else
                {
                    LibraryStat = originalstatus;
                }



                // Filter gets the city label back from settings, which is the value written just
                // above.
                Filter(lblMinPrice.Text, lblmaxprice.Text, CrossSettings.Current.GetValueOrDefault(ActiveConstant.Filterlbcity, ""), stt, schoolIDS, Category, SubjectS, Grade);

                // Waits one second before the finally block hides the spinner.
                await Task.Delay(1000);
              



            }
            catch (Exception ex)
            {
                // The stage counter comes before the message, so "2Object reference…" shows the
                // failure happened during city serialization.
                RestService.AddingErrorReport("OnSavefilter", counter + ex.Message + "log=" + ex.StackTrace, GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                await DisplayAlert("Books Market", ex.Message, "Ok");
            }
            finally
            {
                HideSpinner(busyindicator);
            }
        }

    }
}
