/*
 * Lets the user pick a classification under a given main classification id and passes the chosen
 * title and id back to the AddBookPage that opened it as a modal. The constructor keeps the
 * calling page and starts loading. The list is fetched through LookUpsBll only when connected,
 * with the busy indicator shown until the fetch succeeds or fails. Tapping a row hands it back,
 * closes the modal and then clears the selection.
 */
using System;
using BookStore.Contracts.Services.General;
using BookStore.Contracts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BookStore.Bll;

namespace BookStore.Views.ModalPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookClassPage : BasePage
    {
        private AddBookPage page;
        /// <summary>
        /// The caller's page is kept so a tapped item can be written back to it.
        /// </summary>
        public BookClassPage(AddBookPage p ,int mainclassificationid)
        {
            InitializeComponent();
            page = p;
            BindingContext = this;
            LoadData(mainclassificationid);
        }

        private void LoadData(int id)
        {
            if (IsConnected())
            {
                BindingContext = this;
                LoadDataApi(true, id);
            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("No internet connection");
                IsBusy = false;
            }
        }

        /// <summary>
        /// The flags are reset in both the success path and the catch, so the indicator is cleared
        /// whether the fetch returns or throws.
        /// </summary>
        private async void LoadDataApi(bool ShowLoading, int id)
        {
            if (ShowLoading)
            {
                IsBusy = true;
                busyindicator.IsBusy = true;
                busyindicator.IsVisible = true;
                try
                {
                    var bll = new LookUpsBll();
                    var res = await bll.GetClassification(id);
                    listview.ItemsSource = res;
                    if (ShowLoading)
                    {
                        IsBusy = false;
                        busyindicator.IsBusy = false;
                        busyindicator.IsVisible = false;
                    }
                }
                catch (Exception)
                {
                    DependencyService.Get<IMessage>().ShortTime("Cannot retrieve data at this time , please try again later..");
                    IsBusy = false;
                    busyindicator.IsBusy = false;
                    busyindicator.IsVisible = false;
                }
            }
        }

        private async void listview_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The cast throws if a tapped item is not a Model.BookClassifiation.
            var classification = (Model.BookClassifiation)e.Item;
            page.SetClassification(classification.Title, classification.ID);
            await Navigation.PopModalAsync();
            listview.SelectedItem = null;
        }
    }
}
