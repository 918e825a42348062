/*
 * Search page code-behind that runs book searches by replacing the page's binding context with a
 * new SearchListViewModel, and opens a book's details when a result is tapped. Typing more than
 * three characters starts a text search and clears any stored filter. The filter page receives
 * this page, the current text and the stored filter, and later calls ApplyFilter, which stores the
 * filter and uses it in place of the text. Taps fetch details using the stored user ID.
 */
using System;
using BookStore.Bll;
using BookStore.Helpers;
using BookStore.Model;
using BookStore.Renderers;
using BookStore.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore.Views
{
    public partial class SearchPage : BasePage
    {
        /// <summary>
        /// Last filter given to ApplyFilter, handed back to FilterPage so it opens with it; a typed
        /// search resets it.
        /// </summary>
        BookFilter filter;
        public SearchPage()
        {
            InitializeComponent();

           
        }

        async void txtsrch_TextChanged(object sender, TextChangedEventArgs e)
        {
            string searchtext = string.Empty;
            bool retry = true;
            // Offline, the loop repeats only when "Try again" is chosen; Cancel leaves the list as
            // it was.
            while (retry)
            {
                retry = false;
                if (IsConnected())
                {
                    // Needs at least four characters, e.g. "abcd" searches while "abc" hides the
                    // list.
                    if (txtsrch.Text.Length > 3)
                    {
                        //  start searching
                        busyindicator.IsVisible = true;
                        searchtext = txtsrch.Text;
                        stklist.IsVisible = true;
                        filter = null;
                        this.BindingContext = new SearchListViewModel(this.Navigation,searchtext);
                        stklist.IsVisible = true;
                        busyindicator.IsVisible = false;

                        busyindicator.IsVisible = false;
                    }
                    else
                    {
                        //  3 characters or fewer
                        stklist.IsVisible = false;
                        busyindicator.IsVisible = false;
                    }
                }
                else
                {
                    var r = await DisplayAlert("Books Market", "No internet connection", "Try again", "Cancel");

                    if (r)
                    {
                        retry = true;
                    }
                }
            }
        }

       
        async void SearchListView_ItemTapped(System.Object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {

            if (IsConnected())
            {
                try
                {
                    var book = (BookStore.Model.Book)e.ItemData;
                    Bookbll bll = new Bookbll();

                    // Preferences falls back to 0 when no user ID is stored.
                    var b = await bll.GetBookDetails(book.ID.ToString(), Preferences.Get("UserID", 0).ToString());
                    NavigationPage n = new NavigationPage(new BookDetails(b));
                    await Navigation.PushAsync(new BookDetails(b));
                    this.SearchListView.SelectedItem = null;
                    
                }
                catch (Exception ex)
                {
                    this.SearchListView.SelectedItem = null;
                    await DisplayAlert("Books Market", "Error occured, please try again later..", "Ok");
                }
            }
            
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            string t = null;
            if (!string.IsNullOrEmpty(txtsrch.Text))
            {
                t = txtsrch.Text;
            }
            // Empty text is passed as null; this page is passed so the filter page can call
            // ApplyFilter.
            await Navigation.PushAsync(new FilterPage(this, t, filter));
        }

        public async void ApplyFilter(BookFilter f,string srch)
        {
            if (IsConnected())
            {
                busyindicator.IsVisible = true;
                filter = f;
                stklist.IsVisible = true;
                // A non-null filter wins over the search text.
                if (f != null)
                {
                    this.BindingContext = new SearchListViewModel(this.Navigation, f);
                }
                else
                {
                    this.BindingContext = new SearchListViewModel(this.Navigation, srch);
                    
                }

                busyindicator.IsVisible = false;
                // With neither text nor filter, the list is hidden even though a view model was
                // built.
                if (string.IsNullOrEmpty(srch) && f == null)
                {
                    stklist.IsVisible = false;
                }
            }
        }

    }
}
