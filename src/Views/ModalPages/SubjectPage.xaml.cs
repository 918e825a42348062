/*
 * Shows a modal list of subjects fetched through LookUpsBll and hands the tapped subject back to
 * the AddBookPage that opened it. The constructor starts loading right away; with no connection it
 * only shows a short message and leaves the list empty. A tap sends the subject's title and ID to
 * the opener through SetSubjects, then closes the modal.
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
    public partial class SubjectPage : BasePage
    {
        /// <summary>
        /// Opening page that receives the chosen subject; the tap handlers call it, so it must be
        /// set before any tap.
        /// </summary>
        AddBookPage page;
        public SubjectPage(AddBookPage p ,bool international  )
        {
            InitializeComponent();
            BindingContext = this;
           LoadData(international);
            page = p;
        }
        void LoadData(bool international)
        {
            if (IsConnected())
            {

                BindingContext = this;

                LoadDataApi(true, international);
            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("No internet connection");
                IsBusy = false;
            }
        }

        async void LoadDataApi(bool ShowLoading, bool international)
        {

            if (ShowLoading)
            {
                IsBusy = true;
                busyindicator.IsBusy = true;
                busyindicator.IsVisible = true;

                try
                {
                    var bll =new  LookUpsBll();

                    var result = await bll.GetSubjects();

                    // The English list gets the results and is shown, while the Arabic list stays
                    // hidden.
                    listviewen.ItemsSource = result;
                    listviewen.IsVisible = true;
                    listviewar.IsVisible = false;


                    // ShowLoading is already true inside this branch, so the indicator is always
                    // cleared after a successful load.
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

        async void listviewen_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            Subjects item = (Subjects)e.Item;
            // Passes the English title with the subject ID.
            page.SetSubjects(item.Title , item.ID);
            await Navigation.PopModalAsync(true);
            // Clearing the selection after closing lets the same row be tapped again.
            listviewen.SelectedItem = null;
        
        }
        
        async void listviewar_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            Subjects item = (Subjects)e.Item;
            // The Arabic list passes TitleAr instead of Title, with the same ID.
            page.SetSubjects(item.TitleAr, item.ID);

            await Navigation.PopModalAsync(true);
            listviewar.SelectedItem = null;
        }
    }
}
