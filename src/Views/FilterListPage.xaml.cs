/*
 * Shows books in a Syncfusion list whose view model is built with or without a BookFilter. The
 * filter field is the shared state: a constructor or ApplyFilter sets it, and OnAppearing rebuilds
 * the view model from it each time the page appears. Tapping a book loads its details and opens a
 * detail page, and the filter control opens FilterPage with this page passed in.
 */
using System;
using BookStore.Bll;
using BookStore.Helpers;
using BookStore.Model;
using BookStore.ViewModel;
using Syncfusion.ListView.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace BookStore.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterListPage : BasePage
    {
        /// <summary>
        /// A null value means the unfiltered list, and OnAppearing uses that to choose the view
        /// model constructor.
        /// </summary>
        BookFilter filter;
        
        public FilterListPage()
        {
            InitializeComponent();
           
            busyindicator.IsVisible = true;
            BindingContext = new ProductListViewModel(this.Navigation);
          
          
          
            busyindicator.IsVisible = false;
        }
        public FilterListPage(BookFilter f)
        {
            InitializeComponent();
            filter = f;
            busyindicator.IsVisible = true;
            BindingContext = new ProductListViewModel(this.Navigation, f);
            busyindicator.IsVisible = false;
        }
        private async void BookListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                // An item that is not a Book throws here and goes to the catch, which clears the
                // selection and shows an alert.
                Book bk = (Book)e.ItemData;
                Bookbll bl = new Bookbll();
                // The stored UserID falls back to 0 when it has never been saved.
                Book b = await bl.GetBookDetails(bk.ID.ToString(), Preferences.Get("UserID", 0).ToString());
                NavigationPage np = new NavigationPage(new BookDetails(b));
                await Navigation.PushAsync(new BookDetails(b));
                // Clearing the selection lets the same row be tapped again.
                BookListView.SelectedItem = null;
            }
            catch (Exception ex)
            {
                BookListView.SelectedItem = null;
                await DisplayAlert("Books Market", "Error occured, please try again later..", "Ok");
            }
        }
        private async void Filter_Tapped(object sender, EventArgs e)
        {
            if(IsConnected())
            await Navigation.PushAsync(new FilterPage(this, null), true);
            else
            {
                await DisplayAlert("Books Market", "No internet connection", "Ok");
            }
        }
        public async void ApplyFilter(BookFilter f)
        {
            if (IsConnected())
            {
                busyindicator.IsVisible = true;
                // The filter is kept only when connected, and the list uses it on the next
                // OnAppearing.
                filter = f;
            }
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (!IsBusy)
            {
                busyindicator.IsVisible = false;
            }
            refview.IsRefreshing = true;
            if (filter != null)
                this.BindingContext = new ProductListViewModel(this.Navigation, filter);
            else
                this.BindingContext = new ProductListViewModel(this.Navigation);

            refview.IsRefreshing = false;
        }
    }
}
