/*
 * Loads the main book classifications from LookUpsBll into a list and passes the tapped one back
 * to the AddBookPage that opened this modal. The constructor stores that page, binds to itself and
 * starts loading at once. When offline, it shows a message and pops itself. A tap sends the title
 * and ID back, then closes the modal.
 */
using BookStore.Bll;
using BookStore.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore.Views.ModalPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainBookClassPage : BasePage
    {
        /// <summary>
        /// The caller page that receives the chosen classification; it is set once in the
        /// constructor.
        /// </summary>
        private AddBookPage page;
        public MainBookClassPage(AddBookPage p)
        {
            InitializeComponent();
            page = p;
            BindingContext = this;
            LoadData();
        }
        void LoadData()
        {
            if (IsConnected())
            {
                BindingContext = this;
                LoadDataApi(true);
            }
            else
            {
                DependencyService.Get<Contracts.Services.General.IMessage>().ShortTime("No internet connection");
                IsBusy = false;
                busyindicator.IsBusy = false;
                busyindicator.IsVisible = false;
                // Offline, the picker closes without loading, once it has been pushed.
                Device.BeginInvokeOnMainThread(() => Navigation.PopModalAsync());
            }
        }
        /// <summary>
        /// Work happens only when ShowLoading is true, and LoadData always passes true. The busy
        /// indicator is turned on before the fetch and cleared whether the fetch succeeds or
        /// throws.
        /// </summary>
        async void LoadDataApi(bool ShowLoading)
        {
            if(ShowLoading)
            {
                IsBusy = true;
                busyindicator.IsBusy = true;
                busyindicator.IsVisible = true;
                try
                {
                    var Bll = new LookUpsBll();
                    var Result = await Bll.GetMainClassification();
                    listview.ItemsSource = Result;
                    if (ShowLoading)
                    {
                        IsBusy = false;
                        busyindicator.IsBusy = false;
                        busyindicator.IsVisible = false;
                    }
                }
                catch (System.Exception)
                {
                    // Unlike the offline case, a failed fetch leaves the page open with its list
                    // unfilled.
                    DependencyService.Get<Contracts.Services.General.IMessage>().ShortTime("Cannot retrieve data at this time , please try again later..");
                    IsBusy = false;
                    busyindicator.IsBusy = false;
                    busyindicator.IsVisible = false;
                }
            }
        }
        async void listview_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // The cast expects each list item to be a BookMainClassifiation; any other item type
            // throws InvalidCastException.
            var bookclass = (BookMainClassifiation)e.Item;
            page.SetMainClassification(bookclass.Title, bookclass.ID);
            await Navigation.PopModalAsync();
            // The selection is cleared so the tapped row does not stay highlighted.
            listview.SelectedItem = null;
        }
    }
}
