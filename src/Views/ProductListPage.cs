/*
 * Runs the book list page: it binds a new ProductListViewModel, shows an advertisement banner
 * fetched through AppDataBll when a connection is present, and handles taps on books, search,
 * filter, the banner link and the two layout switches. OnAppearing rebuilds the view model and
 * reloads the banner whenever the page shows. If there is no connection, it keeps asking the user
 * to retry. Tapping a book loads its details for the stored user before pushing BookDetails.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using BookStore.ViewModel;
using BookStore.Helpers;
using Xamarin.Essentials;
using BookStore.Bll;
using BookStore.Model;
using System.Net.Http;
using Xamarin.Forms.Xaml;
namespace BookStore.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductListPage : BasePage
    {
      

        public ProductListPage()
        {
            InitializeComponent();
            busyindicator.IsVisible = true;          
            BindingContext = new ProductListViewModel(Navigation);
            busyindicator.IsVisible = false;

            ChkAdv();
        }

        /// <summary>
        /// Declared async void, so callers fire it without awaiting. The banner updates whenever
        /// the request finishes, and every exception is handled inside the method. Only the first
        /// advertisement returned is shown.
        /// </summary>
        private async void ChkAdv()
        {
            if(IsConnected() == true)
            {
                try
                {
                    var appdataBll = new AppDataBll();
                    var Advs = await appdataBll.GetAdv();
                    if (Advs != null)
                    {
                        var listadv = Advs.ToList();


                        // An empty advertisement sequence makes this index throw. The catch below
                        // absorbs it, and the banner keeps its current state.
                        imgadv.Source = ImageSource.FromUri(new Uri(listadv[0].ImagePath));
                        if (!string.IsNullOrEmpty(listadv[0].Title))
                        {
                            // The title also serves as the link target that
                            // TapGestureRecognizer_Tapped opens as a URI.
                            url.Text = listadv[0].Title;
                           
                        }                      

                        // The visible banner gets a 22 top margin, while the hidden one gets 10.
                        stkadv.Margin = new Thickness(15, 22, 15, 2);
                        stkadv.IsVisible = true;
                    }
                    else
                    {
                        stkadv.IsVisible = false;
                        stkadv.Margin = new Thickness(15, 10, 15, 2);
                    }
                }
                catch (Exception)
                {

                }
            }

           
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The loop repeats only while offline and the user chooses "Try again". DisplayAlert
            // returns true for the accept button and false for "Cancel", which ends the loop.
            while (true)
            {
                if (IsBusy == false)
                {
                    busyindicator.IsVisible = false;
                }
                if (IsConnected() == true)
                {

                    ChkAdv();
                    // A new view model is created on every appearance, so the list reloads after
                    // returning from details, search or filter.
                    BindingContext = new ProductListViewModel(Navigation);
                    break;
                }
                else
                {
                    busyindicator.IsVisible = false;
                    var action = await DisplayAlert("Books Market", "No internet connection", "Try again", "Cancel");
                    if (!action)
                        break;
                }
            }
          
        }

        async void BookListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                var book = (Book)e.ItemData;

                var bookBll = new Bookbll();
                // If no "UserID" preference is stored, Preferences.Get returns 0, so the request
                // sends "0" as the user id.
                var resobj = await bookBll.GetBookDetails(book.ID.ToString(), Preferences.Get("UserID", 0).ToString());

                var page = new NavigationPage(new BookDetails(resobj));
                await Navigation.PushAsync(new BookDetails(resobj));
                // Clearing the selection lets the same book be tapped again. The catch block below
                // does the same after a failure.
                BookListView.SelectedItem = null;
            }
            catch(Exception)
            {
                BookListView.SelectedItem = null;
                await DisplayAlert("Books Market", "Error occured, please try again later..", "Ok");
            }
        }

        async void Search_Tapped(object sender, EventArgs e)
        {
            if(IsConnected() == true)
            await Navigation.PushAsync(new SearchPage());
            else
            {
                await DisplayAlert("Books Market", "No internet connection", "Ok");
            }
        }

        private void refresh_Refreshing(object sender, EventArgs e)
        {
        }

        private void SwipeGestureRecognizer_Swiped(object sender, SwipedEventArgs e)
        {
         
        }

        async void Filter_Tapped(object sender, EventArgs e)
        {
            if (IsConnected() == true)
            {
  
                var flitpage = new FilterListPage();
                await Navigation.PushAsync(new FilterListPage());
            }
            else
            {
                await DisplayAlert("Books Market", "No internet connection", "Ok");
            }
       
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

            try
            {
                // Text that is not a valid absolute URI makes the Uri constructor throw, and the
                // inner catch absorbs it.
                if (!string.IsNullOrEmpty(url.Text))
                {
                    try
                    {
                        Device.OpenUri(new Uri(url.Text));
                    }
                    catch(Exception)
                    {

                    }
                }

            }
            catch(Exception)
            {

            }

            
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {

            // Switches to a three-column grid using ProductTileTemplate with an item size of 215.
            BookListView.LayoutManager = new Syncfusion.ListView.XForms.GridLayout()
            {
                SpanCount = 3
            };

            BookListView.ItemTemplate = new DataTemplate(typeof(Templates.ProductTileTemplate));

            BookListView.ItemSize = 215;
        }

        private void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            // Switches to a two-column grid using ProducTiletTemplate2, with a larger item size of
            // 290.
            BookListView.LayoutManager = new Syncfusion.ListView.XForms.GridLayout()
            {
                SpanCount = 2
            };

            BookListView.ItemTemplate = new DataTemplate(typeof(Templates.ProducTiletTemplate2));

            BookListView.ItemSize = 290;
        }
    }
}
