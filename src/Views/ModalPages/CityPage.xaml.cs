/*
 * Modal city picker: when built, it checks connectivity, loads a city list through LookUpsBll and
 * shows it in the list view. If the device is offline, it offers a retry dialog instead. Each of
 * the three constructors stores a different calling page in its own field, leaving the other two
 * null. Tapping a city passes its title and ID to that caller's SetCity and closes the modal.
 */
using BookStore.Bll;
using BookStore.Contracts.Services.General;
using BookStore.Helpers;
using BookStore.Model;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore.Views.ModalPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CityPage : BasePage
	{
        /// <summary>
        /// Only the field matching the constructor used is set, so the tap handler null-checks each
        /// one.
        /// </summary>
        FilterPage page;
        RegisterPage regpg;
        UpdateProfilePage prfpg;
        public CityPage (FilterPage p,int cityid)
		{
			InitializeComponent ();
            page = p;
            BindingContext = this;
            LoadData(cityid);
		}

        public CityPage(RegisterPage p, int cityid)
        {
            InitializeComponent();
            regpg = p;
            BindingContext = this;
            LoadData(cityid);
        }
        public CityPage(UpdateProfilePage p, int cityid)
        {
            InitializeComponent();
            prfpg = p;
            BindingContext = this;
            LoadData(cityid);
        }

        private async void LoadData(int id)
        {
            if (this.IsConnected())
            {
                BindingContext = this;
                LoadDataApi(true, id);                
            }
            else
            {
                IsBusy = false;
                // DisplayAlert returns true for the TryAgain button, which re-runs the
                // connectivity check; Cancel leaves the list empty with the busy flag cleared.
                if (await DisplayAlert(AppResources.BooksMarket, AppResources.NoInternet, AppResources.TryAgain, AppResources.Cancel))
                {
                    LoadData(id);
                }
            }

        }
        private async void LoadDataApi(bool ShowLoading, int id)
        {
            if (ShowLoading)
            {
                // The page busy flag and the on-page indicator are shown together and cleared
                // together on both success and failure.
                IsBusy = true;
                this.busyindicator.IsBusy = true;
                this.busyindicator.IsVisible = true;

                try
                {
                   LookUpsBll bll = new LookUpsBll();
                    var cities =await bll.GetCities(1);
                    listview.ItemsSource = cities;
                    if (ShowLoading)
                    {
                        IsBusy = false;
                        this.busyindicator.IsBusy = false;
                        this.busyindicator.IsVisible = false;
                    }
                }
                catch (Exception)
                {
                    // On any load failure the list keeps no items and only this short message
                    // tells the user.
                    DependencyService.Get<IMessage>().ShortTime("Cannot retrieve data at this time , please try again later..");
                    IsBusy = false;
                    this.busyindicator.IsBusy = false;
                    this.busyindicator.IsVisible = false;
                }
            }
        }

        private async void listview_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                var item = (City)e.Item;
                if (page != null)
                {
                    page.SetCity(item.Title, item.ID);
                }
                if (regpg != null)
                {
                    regpg.SetCity(item.Title, item.ID);
                }
                if (prfpg != null)
                {
                    prfpg.SetCity(item.Title, item.ID);
                }
                // The modal closes only after the caller has received the city; an exception from
                // the cast or SetCity skips the close too.
                await Navigation.PopModalAsync();
            }
            catch (Exception)
            {
            }
            // Clearing the selection runs whether or not the modal closed, so the tapped row stays
            // unhighlighted.
            listview.SelectedItem = null;
        }
    }
}
