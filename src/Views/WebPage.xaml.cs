/*
 * Hosts web content that can open a book's details page through a local callback registered under
 * the name invokeCSCode. The callback receives a book id, fetches that book's details for the user
 * id stored in preferences, and pushes a details page when a book comes back. Loading runs from
 * the constructor and again from OnAppearing, and only while connected; navigation events hide the
 * busy indicator or show an alert.
 */
using System;
using Plugin.Connectivity;
using BookStore.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebPage : BasePage
    {
        public WebPage()
        {
            InitializeComponent();

            loadPage();
        }

        private async void loadPage()
        {
            if (IsConnected())
            {
                busyindicator.IsVisible = true;
 
               WebContent.AddLocalCallback("invokeCSCode", LocalCallback);
 
                WebContent.IsVisible = true;
                busyindicator.IsVisible = false;
            }  
        }


        async void LoadData(string data)
        {

            BookStore.Bll.Bookbll bl = new BookStore.Bll.Bookbll();         
            var Book = await bl.GetBookDetails(data, Preferences.Get("UserID", 0).ToString());

            if (Book != null)
            {
               
                await Navigation.PushAsync(new BookDetails(Book));
            }

        }

        void GlobalCallback(string obj)
        {
            
        }

        async void LocalCallback(string bookId)
        { 
            if (IsConnected())
            {
                BookStore.Bll.Bookbll bl = new BookStore.Bll.Bookbll();
                // The stored UserID defaults to 0, so a user with no saved id is sent as "0".
                var Book = await bl.GetBookDetails(bookId, Preferences.Get("UserID", 0).ToString());

                if (Book != null)
                {
                    // The push is posted with BeginInvokeOnMainThread so it runs on the UI thread;
                    // a null book or no connection leaves the page as it is.
                    Device.BeginInvokeOnMainThread(async () => {
                        await Navigation.PushAsync(new BookDetails(Book));
                    });
                   
                }
            }
           

          
        }

        void WebContent_OnNavigationCompleted(object sender, string e)
        {
            busyindicator.IsVisible = false;
        }

        void WebContent_OnNavigationError(object sender, int e)
        {
            DisplayAlert("Books Market", "Cannot retrieve data at this time , try again later..", "Ok");
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            if (IsConnected())
            {
                busyindicator.IsVisible = true;

                // loadPage is not awaited, and it sets and clears the busy indicator itself.
                loadPage();

                busyindicator.IsVisible = false;
            }
            
        }

    }
}
