/*
 * Builds the home tab once a connection check passes. Until then, an alert lets the user retry or
 * cancel. After that, a progress dialog runs for about two seconds, then the hometab element is
 * bound to a product list view model built with the page's navigation. Cancelling leaves hometab
 * unbound.
 */
using Acr.UserDialogs;
using BookStore.ViewModel;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeTabbedPage : TabbedPage
    {


        public HomeTabbedPage()
        {
            InitializeComponent();
            // LoadData is async void, so the constructor returns before the check or loading
            // finishes.
            LoadData();
        }
        async void LoadData()
        {

            // Each "Try again" repeats the check; only success or Cancel exits.
            while (true)
            {
                if (IsConnected()) { break; }
                else
                {
                    if (await DisplayAlert("Books Market", "No internet connection", "Try again", "Cancel"))
                    {

                        continue;
                    }
                    else
                    {


                        return;
                    }
                }
            }
            Device.BeginInvokeOnMainThread(ShowLoadingProgress);
        }
        async void ShowLoadingProgress()
        {
            using (var prog = UserDialogs.Instance.Progress("Loading.."))
            {
                // 100 steps of 20 ms take about two seconds; the shown percentage stops at 99.
                for (int i = 0; i < 100; i++)
                {
                    prog.PercentComplete = i;
                    await Task.Delay(20);
                }
          
                // The view model is set inside the using block, so the dialog stays open until
                // binding ends.
                hometab.IsBusy = true;
                hometab.BindingContext =  new ProductListViewModel(Navigation);
                hometab.IsBusy = false;
         
            }
        }
        protected override async void OnAppearing()
        {
           
        }
        bool IsConnected()
        {
            Services.General.ConnectionService connection = new Services.General.ConnectionService();
            if (connection.IsConnected)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
