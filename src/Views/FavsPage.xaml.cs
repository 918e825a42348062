/*
 * Shows the signed-in user's favourite books. The constructor starts LoadData, which binds a
 * FavViewModel only when IsConnected() and ChkLogin() both return true, sends guests to LoginPage2
 * and offers retry or leaving when offline. Tapping a book fetches its full details and opens
 * BookDetails, whose callback runs LoadData again so the list is rebuilt after returning.
 */
using BookStore.Bll;
using BookStore.Helpers;
using BookStore.Model;
using BookStore.ViewModel;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Syncfusion.ListView.XForms;
namespace BookStore.Views
{    
    public partial class FavsPage : BasePage
    {
       
        public FavsPage()
        {
            InitializeComponent();
            LoadData();

        }
        /// <summary>
        /// It runs as async void from the constructor, so construction finishes before any alert or
        /// navigation completes.
        /// </summary>
        public async void LoadData()
        {
            // The loop only repeats through the "Try again" continue; every other branch reaches
            // the return after one pass.
            while (true)
            {
                if (IsConnected())
                {

                    if (ChkLogin())
                        BindingContext = new FavViewModel(Navigation);
                    else
                    {
                        // Guests get no binding context here; the login page is pushed on top
                        // instead, once this page is on the stack (it is called from the constructor).
                        await System.Threading.Tasks.Task.Yield();
                        await Navigation.PushAsync(new LoginPage2());
                    }

                }
                else
                {
                    bool tryAgain = await DisplayAlert("Books Market", "No internet connection", "Try again", "Cancel");
                    // Cancel pops this page rather than leaving it without a binding context.
                    if (tryAgain)
                        continue;
                    else
                        await Navigation.PopAsync();
                }
                return;
            }
        }

        

        private async void MyBooksListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            if (e.ItemData != null)
            {
                try
                {
                 
                    Book product = (Book)e.ItemData;
                    Bookbll bookbll = new Bookbll();
               
                    // Preferences.Get returns 0 when no UserID is stored, so the request then
                    // sends "0".
                    Book details =await   bookbll.GetBookDetails(product.ID.ToString(),Preferences.Get("UserID", 0).ToString());
                    // A null result leaves the user on this page with nothing shown.
                    if (details != null)
                    {
                        BookDetails page = new BookDetails(details);
                        page.CallbackEvent += (senderr, ee) =>
                        {
                            LoadData();
                        };
                        await Navigation.PushAsync(page);
                    }

                    
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Books Market", ex.Message, "okk");
                    // The selection is cleared only on failure; a successful tap leaves the item
                    // selected.
                    this.MyBooksListView.SelectedItem = null;
                }
            }
        }
    }
}
