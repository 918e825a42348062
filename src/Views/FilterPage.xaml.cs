/*
 * Builds a book search filter from chip selections, a city picker, a school autocomplete and two
 * price boxes, then hands it back to the page that opened it. Each chip handler records its choice
 * as comma-separated IDs in a text control (txtmaincalss, txtcalss, txtgrade, txtsubj, txtstatus,
 * txtcity), and the save handler reads those controls into a BookFilter. Lookup lists from
 * LookUpsBll are cached in fields so that a previous filter can be restored by matching its IDs
 * and setting SelectedItems. The loadfilter flag is shared between the restore path and the
 * selection handlers so that restoring does not write the same IDs a second time. Save and clear
 * both call ApplyFilter on whichever caller field is set and then pop the page.
 */
using BookStore.Bll;
using BookStore.Contracts.Services.General;
using BookStore.Extensions;
using BookStore.Model;
using BookStore.Views.ModalPages;
using Syncfusion.Buttons.XForms;
using Syncfusion.SfAutoComplete.XForms;
using Syncfusion.SfBusyIndicator.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore.Views
{
    public partial class FilterPage : BasePage
    {
        /// <summary>
        /// Search text; set only by the LoadData overload that takes a SearchPage. It is copied
        /// into BookFilter.Searchfor and also passed to SearchPage.ApplyFilter.
        /// </summary>
        private string srchfor;
        /// <summary>
        /// Set only by the SearchPage LoadData overload. Save and clear notify it whenever it is
        /// non-null.
        /// </summary>
        private SearchPage page;
        /// <summary>
        /// Set only by the FilterListPage LoadData overload. Save and clear notify it whenever it
        /// is non-null.
        /// </summary>
        private FilterListPage lstpage;
        /// <summary>
        /// Filter handed to the constructor. Btnclrfilter sets it to null and passes that null to
        /// the caller.
        /// </summary>
        private BookFilter f;
        /// <summary>
        /// LoadSchools replaces this with a new empty collection on each call, while school results
        /// are bound directly to the autocomplete.
        /// </summary>
        public ObservableCollection<Schools> SchoolCollection { get; set; }
        /// <summary>
        /// True while lookups load and a saved filter is being restored. The main-class, class,
        /// grade and subject handlers skip their text updates while it is set.
        /// </summary>
        private bool loadfilter;
        /// <summary>
        /// Lookup caches that LoadPrevFilter matches filter IDs against. dblstclass always holds
        /// the classifications of the last main class that was fetched.
        /// </summary>
        private IEnumerable<BookMainClassifiation> dblstmainclass;
        private IEnumerable<BookClassifiation> dblstclass;
        private IEnumerable<Grades> dblstgrades;
        private IEnumerable<Subjects> dblstsubj;
        /// <summary>
        /// Calls Load() and then hides busyindicator1.
        /// </summary>
        public FilterPage()
        {
            InitializeComponent();
            Load();
            busyindicator1.IsVisible = false;
        }
        /// <summary>
        /// Passes the search text, the opening page and the filter to Load, hides both busy
        /// indicators and keeps the filter in f.
        /// </summary>
        public FilterPage(SearchPage p, string srch, BookFilter filter = null)
        {
            InitializeComponent();
            Load(srch, p, filter);
            busyindicator1.IsVisible = false;
            busyindicator.IsVisible = false;
            f = filter;
        }
        /// <summary>
        /// Passes the opening list page and the filter to Load, hides both busy indicators and
        /// keeps the filter in f.
        /// </summary>
        public FilterPage(FilterListPage p, BookFilter filter = null)
        {
            InitializeComponent();
            Load(p, filter);
            busyindicator1.IsVisible = false;
            busyindicator.IsVisible = false;
            f = filter;
        }
        /// <summary>
        /// The method is async void, so callers cannot await it. Main classes are loaded before the
        /// restore because LoadPrevFilter matches against dblstmainclass. page and srchfor are
        /// stored only inside the connected branch, so when offline the save and clear handlers
        /// have no SearchPage to notify.
        /// </summary>
        private async void LoadData(SearchPage p = null, string srch = null, BookFilter filter = null)
        {
            if (IsConnected())
            {
                // loadfilter is set before the lookups load so that chip selection handlers fired
                // during loading ignore those changes; it is cleared once restoring has finished.
                loadfilter = true;
                page = p;
                srchfor = srch;
                await LoadMainClass();
            }
            if (filter != null)
            {
                // Awaited, so loadfilter is reset only once the restore has finished.
                await LoadPrevFilter(filter);
            }
            loadfilter = false;
        }
        /// <summary>
        /// Unlike the SearchPage overload, this one sets loadfilter and lstpage before the
        /// connectivity check, so the list page is remembered even when offline.
        /// </summary>
        private async void LoadData(FilterListPage p = null, BookFilter filter = null)
        {
            loadfilter = true;
            lstpage = p;
            if (IsConnected())
            {
                await LoadMainClass();
            }
            if (filter != null)
            {
                await LoadPrevFilter(filter);
            }
            loadfilter = false;
        }
        /// <summary>
        /// Binds the main classifications and the classifications for ID 0. It then fills
        /// dblstmainclass with a separate lookup call instead of reusing lstmainclass.
        /// </summary>
        private async void LoadData()
        {
            if (IsConnected())
            {
                BookStore.Bll.LookUpsBll lkp = new LookUpsBll();
                IEnumerable<BookMainClassifiation> lstmainclass = await lkp.GetMainClassification();
                radmainclass.ItemsSource = lstmainclass.ToObservableCollection();
                IEnumerable<BookClassifiation> lstclass = await lkp.GetClassification(0);
                radclass.ItemsSource = lstclass.ToObservableCollection();
                dblstmainclass = await new LookUpsBll().GetMainClassification();
            }
        }
        private async Task LoadPrevFilter(BookFilter filter)
        {
            if (IsConnected())
            {
                loadfilter = true;
                busyindicator1.IsVisible = true;
                var ob = new ObservableCollection<BookMainClassifiation>();
                LookUpsBll lkp = new LookUpsBll();
                // dblstmainclass is filled by LoadMainClass; if no lookup loaded it,
                // this loop throws on null.
                foreach (BookMainClassifiation s in dblstmainclass)
                {
                    if (s.ID.ToString() == filter.MainClass)
                    {
                        ob.Add(s);
                        txtmaincalss.Text = filter.MainClass;
                        dblstclass = await lkp.GetClassification(int.Parse(filter.MainClass));
                        radclass.ItemsSource = dblstclass.ToObservableCollection();
                    }
                }
                // Only the main class that matched is selected. If nothing matched, the selection
                // is set to an empty collection.
                radmainclass.SelectedItems = ob.ToObservableCollection();
                radclass.IsVisible = true;
                if (!string.IsNullOrEmpty(filter.Classification))
                {
                    var obclass = new ObservableCollection<BookClassifiation>();
                    // When dblstclass is already set, it is fetched again for filter.MainClass and
                    // rebound before its IDs are matched.
                    if (dblstclass != null)
                    {
                        dblstclass = await lkp.GetClassification(int.Parse(filter.MainClass));
                        radclass.ItemsSource = dblstclass.ToObservableCollection();
                    }
                    foreach (BookClassifiation s in dblstclass)
                    {
                        if (s.ID.ToString() == filter.Classification)
                        {
                            obclass.Add(s);
                            txtcalss.Text = filter.Classification;
                        }
                    }
                    radclass.SelectedItems = obclass.ToObservableCollection();
                }
                // Grades and subjects are loaded together because the grade stack shows both chip
                // groups.
                if (!string.IsNullOrEmpty(filter.Grade))
                {
                    stkgrade.IsVisible = true;
                    var obgrad = new ObservableCollection<Grades>();
                    dblstgrades = await lkp.GetGrades();
                    chipGrades.ItemsSource = dblstgrades.ToObservableCollection();
                    dblstsubj = await lkp.GetSubjects();
                    chipSubjects.ItemsSource = dblstsubj.ToObservableCollection();
                    // Example: Grade "2,5" is split into "2" and "5". If both IDs are in
                    // dblstgrades, both are selected and txtgrade becomes "2,5" in the filter's
                    // order. Tokens that match no grade are dropped.
                    foreach (string id in filter.Grade.Split(','))
                    {
                        foreach (Grades s in dblstgrades)
                        {
                            if (s.ID.ToString() == id)
                            {
                                obgrad.Add(s);
                                // Each match is appended to whatever txtgrade already holds,
                                // starting the text without a leading comma.
                                if (string.IsNullOrEmpty(txtgrade.Text))
                                {
                                    txtgrade.Text = s.ID.ToString();
                                }
                                else
                                {
                                    txtgrade.Text = txtgrade.Text + "," + s.ID.ToString();
                                }
                            }
                        }

                    }
                    chipGrades.SelectedItems = obgrad.ToObservableCollection();
                    stkgrade.IsVisible = true;
                    ShowClrFilter();
                }
                if (!string.IsNullOrEmpty(filter.Subject))
                {
                    var obsubj = new ObservableCollection<Subjects>();
                    // A filter with subjects but no grade loads the subjects here.
                    if (dblstsubj == null)
                    {
                        dblstsubj = await lkp.GetSubjects();
                        chipSubjects.ItemsSource = dblstsubj.ToObservableCollection();
                        stkgrade.IsVisible = true;
                    }
                    // After the branch above, dblstsubj is set unless the lookup returned null, in
                    // which case subjects are skipped.
                    if (dblstsubj != null)
                    {
                        // Works the same way as the grade restore: each token is matched by ID,
                        // and matches are appended to txtsubj and selected.
                        foreach (string id in filter.Subject.Split(','))
                        {
                            foreach (Subjects s in dblstsubj)
                            {
                                if (s.ID.ToString() == id)
                                {
                                    obsubj.Add(s);
                                    if (string.IsNullOrEmpty(txtsubj.Text))
                                    {
                                        txtsubj.Text = s.ID.ToString();
                                    }
                                    else
                                    {
                                        txtsubj.Text = txtsubj.Text + "," + s.ID.ToString();
                                    }
                                }
                            }

                        }
                        chipSubjects.SelectedItems = obsubj.ToObservableCollection();
                        chipSubjects.IsVisible = true;
                    }
                }
                // Status uses the Grades type with fixed IDs 1 to 3, the same entries that
                // LoadStatus binds, so saved status IDs match these entries.
                if (!string.IsNullOrEmpty(filter.Status))
                {
                    #region
                    var lststatus = new List<Grades>();
                    lststatus.Add(new Grades { ID = 1, Title = "New" });
                    lststatus.Add(new Grades { ID = 2, Title = "Used" });
                    lststatus.Add(new Grades { ID = 3, Title = "Used as New" });
                    chipstatus.ItemsSource = lststatus.ToObservableCollection();
                    #endregion
                    var statu = new ObservableCollection<Grades>();
                    chipstatus.ItemsSource = lststatus.ToObservableCollection();
                    // Example: Status "1,3" selects "New" and "Used as New" and sets txtstatus to
                    // "1,3".
                    foreach (string id in filter.Status.Split(','))
                    {
                        foreach (Grades s in lststatus)
                        {
                            if (s.ID.ToString() == id)
                            {
                                statu.Add(s);
                                if (string.IsNullOrEmpty(txtstatus.Text))
                                {
                                    txtstatus.Text = s.ID.ToString();
                                }
                                else
                                {
                                    txtstatus.Text = txtstatus.Text + "," + s.ID.ToString();
                                }
                            }
                        }

                    }
                    chipstatus.SelectedItems = statu.ToObservableCollection();
                }
                // The school is restored only as autocomplete text; no school list is fetched
                // here.
                if (!string.IsNullOrEmpty(filter.Schoolname))
                {
                    autoCompleteSchool.Text = filter.Schoolname;
                }
                // The city is restored only when the filter has a name. txtcity receives the city
                // ID, while txtcityname and lbcity receive the name.
                if (!string.IsNullOrEmpty(filter.cityname))
                {
                    txtcity.Text = filter.City;
                    txtcityname.Text = filter.cityname;
                    lbcity.Text = filter.cityname;
                }
                // Save writes -1 to both prices when none were given, and that pair is shown as
                // empty boxes. lessthan holds the minimum and Greaterthan the maximum, so lessthan
                // 10 with Greaterthan 50 shows min "10" and max "50". A filter with only one value
                // at -1 shows "-1" in that box.
                if (filter.lessthan.ToString()=="-1" && filter.Greaterthan.ToString()=="-1")
                {
                    txtminprice.Text = "";
                    txtmaxprice.Text = "";
                }
                else
                {
                    txtminprice.Text = filter.lessthan.ToString();
                    txtmaxprice.Text = filter.Greaterthan.ToString();
                }
                loadfilter = false;
                busyindicator1.IsVisible = false;
            }
        }
        /// <summary>
        /// Fills dblstmainclass and binds it. The restore path depends on this cache being filled
        /// first.
        /// </summary>
        private async Task LoadMainClass()
        {
            if (IsConnected())
            {
                BookStore.Bll.LookUpsBll lkp = new LookUpsBll();
                dblstmainclass = await lkp.GetMainClassification();
                radmainclass.ItemsSource = dblstmainclass.ToObservableCollection();
            }
        }
        /// <summary>
        /// Has no body, so class checks do nothing here; radclass_SelectionChanged does the work.
        /// </summary>
        private void radclass_CheckedChanged(object sender, Syncfusion.XForms.Buttons.CheckedChangedEventArgs e)
        {
        }
        /// <summary>
        /// Binds the three fixed status chips. txtstatus records their IDs 1 to 3.
        /// </summary>
        private void LoadStatus()
        {
            if (IsConnected())
            {
                var lststatus = new List<Grades>();
                lststatus.Add(new Grades { ID = 1, Title = "New" });
                lststatus.Add(new Grades { ID = 2, Title = "Used" });
                lststatus.Add(new Grades { ID = 3, Title = "Used as New" });
                chipstatus.ItemsSource = lststatus.ToObservableCollection();
            }
        }
        /// <summary>
        /// Keeps txtgrade as the comma-joined IDs of the selected grades: an added grade is
        /// appended, and a removed grade is filtered out. Nothing happens when offline, and
        /// exceptions are swallowed.
        /// </summary>
        private void chipGrades_SelectionChanged(object sender, Syncfusion.Buttons.XForms.SfChip.SelectionChangedEventArgs e)
        {
            if (IsConnected())
            {
                try
                {
                    if (e.AddedItem != null && loadfilter == false)
                    {
                        Grades grad = (Grades)e.AddedItem;
                        if (string.IsNullOrEmpty(txtgrade.Text))
                        {
                            txtgrade.Text = grad.ID.ToString();
                        }
                        else
                        {
                            txtgrade.Text = txtgrade.Text + "," + grad.ID.ToString();
                        }
                    }
                    if (e.RemovedItem != null && loadfilter == false)
                    {
                        Grades grad = (Grades)e.RemovedItem;
                        // Every token equal to the removed ID is dropped. Example: "3,7,9" with 7
                        // removed becomes "3,9".
                        txtgrade.Text = string.Join(",", txtgrade.Text.Split(',').Where(id => id != grad.ID.ToString()));
                    }
                    ShowClrFilter();
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Has no body.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Only added items are handled. Choosing a main class loads its classifications and clears
        /// the class, grade and subject text, because those choices belong to the previous main
        /// class. It also hides the grade stack until a qualifying classification is chosen.
        /// </summary>
        private async void radmainclass_SelectionChanged(object sender, Syncfusion.Buttons.XForms.SfChip.SelectionChangedEventArgs e)
        {
            if (IsConnected())
            {
                try
                {
                    if (e.AddedItem != null && loadfilter == false)
                    {
                        BookMainClassifiation clmainclass = (BookMainClassifiation)e.AddedItem;
                        if (IsConnected())
                        {
                            radclass.IsVisible = true;
                            LookUpsBll l = new LookUpsBll();
                            dblstclass = await l.GetClassification(clmainclass.ID);
                            radclass.ItemsSource = dblstclass.ToObservableCollection();
                            stkgrade.IsVisible = false;
                            txtmaincalss.Text = clmainclass.ID.ToString();
                            txtcalss.Text = "";
                            txtgrade.Text = "";
                            txtsubj.Text = "";
                            ShowClrFilter();
                        }
                    }
                }
                catch (Exception)
                {
                    await DisplayAlert("Books Market", "Error occured, please try again later..", "Ok");
                }
            }
        }
        /// <summary>
        /// Classification IDs 1 to 4 load grades and subjects and show their chips, and IDs above 4
        /// hide them. Example: ID 3 shows grades, and ID 6 hides them. Any other ID, such as 0,
        /// leaves visibility as it was. In every case, grade and subject text are cleared.
        /// </summary>
        private async void radclass_SelectionChanged(object sender, Syncfusion.Buttons.XForms.SfChip.SelectionChangedEventArgs e)
        {
            if (IsConnected())
            {
                try
                {
                    if (e.AddedItem != null && loadfilter == false)
                    {
                        BookClassifiation cl = (BookClassifiation)e.AddedItem;
                        if (cl.ID == 1 || cl.ID == 2 || cl.ID == 3 || cl.ID == 4)
                        {
                            if (IsConnected())
                            {
                                LookUpsBll lkp = new LookUpsBll();
                                dblstgrades = await lkp.GetGrades();
                                chipGrades.ItemsSource = dblstgrades.ToObservableCollection();
                                dblstsubj = await lkp.GetSubjects();
                                chipSubjects.ItemsSource = dblstsubj.ToObservableCollection();
                                framegrade.IsVisible = true;
                                chipGrades.IsVisible = true;
                                chipSubjects.IsVisible = true;
                                stkgrade.IsVisible = true;
                            }
                        }
                        if (cl.ID > 4)
                        {
                            framegrade.IsVisible = false;
                            chipGrades.IsVisible = false;
                            chipSubjects.IsVisible = false;
                            stkgrade.IsVisible = false;
                        }
                        txtcalss.Text = cl.ID.ToString();
                        txtgrade.Text = "";
                        txtsubj.Text = "";
                        ShowClrFilter();
                    }
                }
                catch (Exception)
                {
                    // An error shows an alert, and ShowClrFilter still runs below.
                    await DisplayAlert("Books Market", "Error occured, please try again later..", "Ok");
                }
                ShowClrFilter();
            }
        }
        /// <summary>
        /// Keeps txtsubj the same way the grade handler keeps txtgrade, but without a connectivity
        /// check.
        /// </summary>
        private void chipSubjects_SelectionChanged(object sender, Syncfusion.Buttons.XForms.SfChip.SelectionChangedEventArgs e)
        {
            try
            {
                if (e.AddedItem != null && loadfilter == false)
                {
                    Subjects subj = (Subjects)e.AddedItem;
                    if (string.IsNullOrEmpty(txtsubj.Text))
                    {
                        txtsubj.Text = subj.ID.ToString();
                    }
                    else
                    {
                        txtsubj.Text = txtsubj.Text + "," + subj.ID.ToString();
                    }
                }
                if (e.RemovedItem != null && loadfilter == false)
                {
                    Subjects subj = (Subjects)e.RemovedItem;
                    txtsubj.Text = string.Join(",", txtsubj.Text.Split(',').Where(id => id != subj.ID.ToString()));
                }
                ShowClrFilter();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Keeps txtstatus as comma-joined status IDs, for example "1,2". The removal branch does
        /// not check loadfilter.
        /// </summary>
        private void chipstatus_SelectionChanged(object sender, Syncfusion.Buttons.XForms.SfChip.SelectionChangedEventArgs e)
        {
            try
            {
                if (e.AddedItem != null && loadfilter == false)
                {
                    Grades stu = (Grades)e.AddedItem;
                    if (string.IsNullOrEmpty(txtstatus.Text))
                    {
                        txtstatus.Text = stu.ID.ToString();
                    }
                    else
                    {
                        txtstatus.Text = txtstatus.Text + "," + stu.ID.ToString();
                    }
                }
                if (e.RemovedItem != null)
                {
                    Grades stu = (Grades)e.RemovedItem;
                    txtstatus.Text = string.Join(",", txtstatus.Text.Split(',').Where(id => id != stu.ID.ToString()));
                }
                ShowClrFilter();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// A school search starts only when the text is longer than three characters, so "abcd"
        /// searches and "abc" does not. LoadSchools is not awaited, so ShowClrFilter runs before
        /// the results arrive.
        /// </summary>
        private void autoCompleteSchool_ValueChanged(object sender, Syncfusion.SfAutoComplete.XForms.ValueChangedEventArgs e)
        {
            if (e.Value.Length > 3)
            {
                LoadSchools(e.Value);
                ShowClrFilter();
            }
        }
        /// <summary>
        /// Opens CityPage modally and passes this page and 1. When offline, it shows an alert
        /// instead.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (IsConnected())
            {
                await Navigation.PushModalAsync(new CityPage(this, 1));
            }
            else
            {
                await DisplayAlert("Books Market", "No internet connection", "Ok");
            }
        }
        /// <summary>
        /// A non-empty name stores the ID in txtcity and the name in both lbcity and txtcityname.
        /// An empty name resets the label to "City" and clears txtcity, but txtcityname keeps its
        /// old value, and save passes that value on as cityname.
        /// </summary>
        public void SetCity(string s, int id)
        {
            if (!string.IsNullOrEmpty(s))
            {
                lbcity.Text = s;
                txtcity.Text = id.ToString();
                txtcityname.Text = s;
                ShowClrFilter();
            }
            else
            {
                lbcity.Text = "City";
                txtcity.Text = null;
            }
        }
        /// <summary>
        /// Passes 1, 10 and the search text to GetSchools and binds the returned strings as both
        /// the data source and the autocomplete source. The busy indicator is hidden whether the
        /// call succeeds or fails, and empty search text does nothing.
        /// </summary>
        private async Task LoadSchools(string srch)
        {
            if (IsConnected())
            {
                if (!string.IsNullOrEmpty(srch))
                {
                    try
                    {
                        busyindicator.IsVisible = true;
                        SchoolCollection = new ObservableCollection<Schools>();
                        LookUpsBll lkp = new LookUpsBll();
                        List<string> lstauto = await lkp.GetSchools(1, 10, srch);
                        autoCompleteSchool.DataSource = lstauto;
                        autoCompleteSchool.AutoCompleteSource = lstauto;
                        busyindicator.IsVisible = false;
                    }
                    catch (Exception)
                    {
                        busyindicator.IsVisible = false;
                    }
                }
            }
        }
        /// <summary>
        /// Reads each text control into the filter, and an empty control becomes null. The prices
        /// default to -1 as the "no price" marker. An invalid price pair shows an alert, and then
        /// nothing is applied and the page stays open.
        /// </summary>
        private async void BtnSAVE_Clicked(object sender, EventArgs e)
        {
            float max = -1;
            float min = -1;
            var valid = true;
            // When both boxes are empty, the -1 pair is kept, and LoadPrevFilter later shows that
            // pair as empty boxes.
            if (string.IsNullOrEmpty(txtmaxprice.Text) && string.IsNullOrEmpty(txtminprice.Text))
            {
                max = -1;
                min = -1;
            }
            // Only a pair of prices is checked; one filled box leaves both at -1.
            if (!string.IsNullOrEmpty(txtmaxprice.Text) && !string.IsNullOrEmpty(txtminprice.Text))
            {
                // Rejects non-numeric text, negatives and a max below min, for example min 50
                // with max 20.
                if (!float.TryParse(txtmaxprice.Text, out max) || !float.TryParse(txtminprice.Text, out min)
                    || max < min || max < 0 || min < 0)
                {
                    await DisplayAlert("Books Market", "Enter proper values in price", "ok");
                    valid = false;
                }
            }

            string main = null;
            string cl = null;
            string grd = null;
            string subj = null;
            string sts = null;
            string city = null;
            // The school text is taken as it is, so it may be an empty string rather than null.
            string schl = autoCompleteSchool.Text;
            if (!string.IsNullOrEmpty(txtmaincalss.Text))
            {
                main = txtmaincalss.Text;
            }
            if (!string.IsNullOrEmpty(txtcalss.Text))
            {
                cl = txtcalss.Text;
            }
            if (!string.IsNullOrEmpty(txtsubj.Text))
            {
                subj = txtsubj.Text;
            }
            if (!string.IsNullOrEmpty(txtstatus.Text))
            {
                sts = txtstatus.Text;
            }
            if (!string.IsNullOrEmpty(txtcity.Text))
            {
                city = txtcity.Text;
            }
            if (!string.IsNullOrEmpty(txtgrade.Text))
            {
                grd = txtgrade.Text;
            }
            if (valid)
            {

                // Example: min "10" and max "50" give lessthan 10 and Greaterthan 50.
                BookFilter flter = new BookFilter
                {
                    City = city,
                    Classification = cl,
                    Grade = grd,
                    Schoolname = schl,
                    Status = sts,
                    MainClass = main,
                    Subject = subj,
                    Greaterthan = max,
                    lessthan = min,
                    Searchfor = srchfor,
                    cityname = txtcityname.Text
                };
                // Each caller that was set receives the filter. The SearchPage also receives the
                // search text.
                if (page != null)
                {
                    page.ApplyFilter(flter, srchfor);
                }
                if (lstpage != null)
                {
                    lstpage.ApplyFilter(flter);
                }
                // Log runs after the page has been popped.
                await Navigation.PopAsync();
                Log();
            }
        }
        /// <summary>
        /// Passes the device identifier plus " filter" and 0 to the two-argument Log. Any exception
        /// is swallowed, including the null reference when no IDeviceData is registered.
        /// </summary>
        private void Log()
        {
            try
            {
                DeviceData device = DependencyService.Get<IDeviceData>().GetDeviceData();
                Log(device.DeviceMEMI + " filter ", 0);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Skips all validation. Each caller that was set receives a null filter, and then the page
        /// is popped.
        /// </summary>
        private async void Btnclrfilter(object sender, EventArgs e)
        {
            // Clearing hands a null filter to whichever caller page was given.
            f = null;
            if (page != null)
            {
                page.ApplyFilter(f, srchfor);
            }
            if (lstpage != null)
            {
                lstpage.ApplyFilter(f);
            }
            await Navigation.PopAsync();
        }
        /// <summary>
        /// The clear button is shown when any of main class, class, status, city, either price or
        /// school text is non-empty. Grade and subject text are not checked, so a grade or subject
        /// alone does not show the button.
        /// </summary>
        private void ShowClrFilter()
        {
            if (string.IsNullOrEmpty(txtmaincalss.Text) && string.IsNullOrEmpty(txtcalss.Text) && string.IsNullOrEmpty(txtstatus.Text)
               && string.IsNullOrEmpty(txtcity.Text) && string.IsNullOrEmpty(txtmaxprice.Text) && string.IsNullOrEmpty(txtminprice.Text) && string.IsNullOrEmpty(autoCompleteSchool.Text))
            {
                frameclr.IsVisible = false;
            }
            else
            {
                frameclr.IsVisible = true;
            }
        }
        /// <summary>
        /// The check runs only when the box is non-empty, so emptying the box does not hide the
        /// clear button until another handler calls ShowClrFilter.
        /// </summary>
        private void txtminprice_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtminprice.Text))
            {
                ShowClrFilter();
            }
        }
        /// <summary>
        /// Works the same way as the minimum box: clearing the text does not trigger ShowClrFilter.
        /// </summary>
        private void txtmaxprice_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtmaxprice.Text))
            {
                ShowClrFilter();
            }
        }


    }
}
