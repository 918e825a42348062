/*
 * Lets the user pick a grade for the AddBookPage that opened it as a modal. When a connection is
 * available, it loads grades through LookUpsBll and shows them in the English list while a busy
 * indicator runs. Tapping a row passes that grade's title and ID back to the opening page, then
 * closes the modal.
 */
using System;
using BookStore.Bll;
using BookStore.Contracts.Services.General;
using BookStore.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore.Views.ModalPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GradesPage : BasePage
    {
        private readonly AddBookPage page;

        public GradesPage(AddBookPage p , bool international)
        {
            InitializeComponent();
            BindingContext = this;
            LoadData(international);
            // The opening page is read only in the tap handlers, so storing it after loading
            // starts is enough.
            page = p;
        }
        private void LoadData(bool international)
        {
            if (IsConnected())
            {
                BindingContext = this;
                // Always asks for the loading indicator, so the fetch block in LoadDataApi runs.
                LoadDataApi(true, international);
            }
            else
            {
                // Toast message
                DependencyService.Get<IMessage>().ShortTime("No internet connection");
                IsBusy = false;
            }
        }

        /// <summary>
        /// Errors from GetGrades are caught here, because an async void method has no caller to
        /// receive them.
        /// </summary>
        private async void LoadDataApi(bool ShowLoading, bool international)
        {
            if (ShowLoading)
            {
                IsBusy = true;
                busyindicator.IsBusy = true;
                busyindicator.IsVisible = true;

                try
                {
                    var serviceLookUps = new LookUpsBll();
                    var result = await serviceLookUps.GetGrades();

                    // Only the English list gets data and is shown, so taps arrive through
                    // listviewen_ItemTapped.
                    listviewen.ItemsSource = result;
                    listviewen.IsVisible = true;
                    listviewar.IsVisible = false;

                    if (ShowLoading)
                    {
                        IsBusy = false;
                        busyindicator.IsBusy = false;
                        busyindicator.IsVisible = false;
                    }
                }
                catch (Exception)
                {
                    // Toast message
                    DependencyService.Get<IMessage>().ShortTime("Cannot retrieve data at this time , please try again later..");
                    // Clears busy state on failure so the indicator does not spin forever.
                    IsBusy = false;
                    busyindicator.IsBusy = false;
                    busyindicator.IsVisible = false;
                }
            }
        }

        private async void listviewen_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = (Grades)e.Item;
            // The English list returns Title and the Arabic list returns TitleAr, each with the
            // same ID.
            page.SetGrades(item.Title,item.ID);
            await Navigation.PopModalAsync();
            listviewen.SelectedItem = null;
        }

        private async void listviewar_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = (Grades)e.Item;
            page.SetGrades(item.TitleAr, item.ID);
            await Navigation.PopModalAsync();
            listviewar.SelectedItem = null;
        }
    }
}
