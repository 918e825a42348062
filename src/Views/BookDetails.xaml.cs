/*
 * Shows one book's details and lets the user favourite or unfavourite it, buy it, share it or open
 * its images. The book constructor sets the binding context, page title, stored book, id text and
 * favourite icons, and the tap handlers read that stored state. Favourite changes need a
 * connection and a positive stored user id; without the id, a login page is pushed instead.
 */
using BookStore.Bll;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookDetails : BasePage
    {
        /// <summary>
        /// Id as text, the form handed to SetFav; only the book constructor sets it.
        /// </summary>
        string bookid;
        Model.Book b;
        public event EventHandler<Object> CallbackEvent;
        /// <summary>
        /// Leaves the book and id unset, while the tap handlers rely on them.
        /// </summary>
        public BookDetails()
        {
            InitializeComponent();
           
        }
        public BookDetails(Model.Book book)
        {
            InitializeComponent();
            // Main classification 1 shows the academic grid and any other value shows the
            // non-academic grid; within 1, classification 4 or 5 changes the school label,
            // otherwise it keeps its XAML text.
            if(book.MainClassificationID==1)
            {
                this.gridAcademic.IsVisible = true;
                if(book.ClassificationID==4|| book.ClassificationID == 5)
                {
                    this.lblschool.Text = "University";
                }
                this.gridNonAcademic.IsVisible = false;
            }
            else
            {
                this.gridAcademic.IsVisible = false;
                this.gridNonAcademic.IsVisible = true;

            }
            this.BindingContext = book;
            b = book;
            Title = book.Title;
            bookid = book.ID.ToString();
            // Exactly one of the two icons is visible, matching IsFavourite; the favourite
            // handlers keep that pairing.
            if (book.IsFavourite)
            {
                imgIsFav.IsVisible = true;
                imgAddFav.IsVisible = false;
            }
            else
            {
                imgIsFav.IsVisible = false;
                imgAddFav.IsVisible = true;
            }
        }
        private void Share_Tapped(object sender, EventArgs e)
        {
            ShareBook();
        }
        private async void Fav_Tapped(object sender, EventArgs e)
        {
            if (IsConnected())
            {
                Customerbll bll = new Customerbll();
                // A stored value of 0 (the default when none is saved) sends the user to login
                // rather than calling SetFav.
                int userid = Preferences.Get("UserID", 0);
                if (userid > 0)
                {
                    try
                    {
                        // False removes the favourite; icons swap only if this await completes, so
                        // an exception keeps the old icons and shows an alert.
                        await bll.SetFav(bookid, userid.ToString(), false);
                        imgAddFav.IsVisible = true;
                        imgIsFav.IsVisible = false;
                    }
                    catch (Exception)
                    {
                        await DisplayAlert("Books Market", "Error occured, please try again later..", "Ok");
                    }
                }
                else
                {
                    await Navigation.PushAsync(new LoginPage2());
                }
            }
            else
            {
                await DisplayAlert("Books Market", "No internet connection", "Ok");
            }
        }
        private async void AddFav_Tapped(object sender, EventArgs e)
        {
            if (IsConnected())
            {
                Customerbll bll = new Customerbll();
                int userid = Preferences.Get("UserID", 0);
                if (userid > 0)
                {
                    try
                    {
                        // True adds the favourite, with the same swap-after-success order as
                        // removal.
                        await bll.SetFav(bookid, userid.ToString(), true);
                        imgAddFav.IsVisible = false;
                        imgIsFav.IsVisible = true;
                    }
                    catch (Exception)
                    {
                        await DisplayAlert("Books Market", "Error occured, please try again later..", "Ok");
                    }
                }
                else
                {
                    await Navigation.PushAsync(new LoginPage2());
                }
            }
            else
            {
                await DisplayAlert("Books Market", "No internet connection", "Ok");
            }
        }

        private void BuyNow_Tapped(object sender, EventArgs e)
        {
            // PushAsync is not awaited, so Log runs before navigation finishes.
            Navigation.PushAsync(new ShowByerDataPage(b));
            Log();
        }

        async void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushModalAsync(new ModalPages.ShowImgsPage(b));

        }

        /// <summary>
        /// Sends the event with the stored user id, or 0 if none; any exception is swallowed so
        /// buying continues.
        /// </summary>
        void Log()
        {
            try
            {
                int usrid = Preferences.Get("UserID", 0);
                DependencyService.Get<Contracts.Services.General.IFirebaseAnalytics>().SendEvent("Show buyer", "Userid", usrid.ToString());
            }
            catch (Exception)
            {

            }


        }
    }
}
