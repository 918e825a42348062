/*
 * Loads the user's book list, shows a failure message, or sends the user to sign in or away,
 * depending on the connection and login checks. Tapping a book fetches its full details and opens
 * them in an edit page. When that page raises its callback event, the whole load sequence runs
 * again.
 */
using Acr.UserDialogs;
using BookStore.Bll;
using BookStore.Model;
using BookStore.ViewModel;
using Syncfusion.ListView.XForms;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyBooksPage : BasePage
    {
        public MyBooksPage()
        {
            InitializeComponent();
            // LoadData is async void, so the constructor returns before the checks and loading
            // finish.
            LoadData();
        }

        public async void LoadData()
        {
            if (IsConnected())
            {
                if (ChkLogin())
                {
                    using (var dialog = UserDialogs.Instance.Progress("Loading..", null, null, true))
                    {
                        // Counts the progress bar through 100 steps of at least 4 ms each, so the
                        // dialog shows for roughly 0.4 seconds or more before the view model is
                        // built.
                        for (int i = 0; i < 100; i++)
                        {
                            dialog.PercentComplete = i;
                            await Task.Delay(4);
                        }
                        // Each run replaces the binding context with a new view model, which is
                        // how a reload refreshes the list.
                        this.BindingContext = new MyBooksViewModel(Navigation);
                    }
                }
                else
                {
                    // Called from the constructor: wait until this page is on the stack, or the
                    // sign-in page would be pushed beneath it.
                    await Task.Yield();
                    await this.Navigation.PushAsync(new LoginPage2());
                }
            }
            else
            {
                var action = await DisplayAlert("Books Market", "No internet connection", "Try again", "Cancel");
                if (action)
                {
                    // Retry starts a new, unawaited run, which checks the connection again.
                    LoadData();
                }
                else
                {
                    // Cancel leaves this page by popping it off the navigation stack.
                    await this.Navigation.PopAsync();
                }
            }
        }

        private async void MyBooksListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            if (e.ItemData != null)
            {
                try
                {
                    Book detail = (Book)e.ItemData;
                    Bookbll p = new Bookbll();
                    // Preferences.Get returns 0 when no "UserID" is stored, so the request then
                    // carries "0".
                    Book d = await p.GetBookDetails(detail.ID.ToString(), Preferences.Get("UserID", 0).ToString());
                    AddBookPage pa = new AddBookPage(d);
                    pa.CallbackEvent += (object senderr, object ee) =>
                    {
                        LoadData();
                    };
                    await Navigation.PushAsync(pa);
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Books Market", ex.Message, "okk");
                    // Clearing the selection after a failure lets the same book be tapped again.
                    this.MyBooksListView.SelectedItem = null;
                }
            }

        }
    }
}
