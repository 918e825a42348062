/*
 * Shows the current user's notifications in a list, fetched through AppDataBll using the UserID
 * stored in preferences (0 if unset). Both constructors start the load, and the one taking a
 * string also writes a log entry containing that string. Loading and pull-to-refresh check
 * connectivity first and, when offline, offer a retry that calls the same method again. Tapping an
 * entry that has a URL opens it in the device browser, adding a uid query parameter when
 * encparentid is non-empty, and then clears the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using Model = BookStore.Model;
using Bll = BookStore.Bll;
using Newtonsoft.Json;

namespace BookStore.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsPage : BasePage
    {
        /// <summary>
        /// Number of notifications from the last non-null load.
        /// </summary>
        int lstcount;
        string encparentid = string.Empty;
        public NotificationsPage()
        {
            InitializeComponent();
            LoadData();
        }
        public NotificationsPage(string data)
        {
            InitializeComponent();
            LoadData();
            AddLog(data);
        }
        /// <summary>
        /// Runs without being awaited. It is skipped when offline and any failure is swallowed, so
        /// the page neither waits on the log insert nor fails because of it.
        /// </summary>
        async void AddLog(string data)
        {
            if (IsConnected())
            {
                try
                {
                    Bll.AppDataBll appdatabll = new Bll.AppDataBll();
                    Model.Log log = new Model.Log() { Action = "Notification opened " + data };
                    await appdatabll.Insertlog(log);
                }
                catch (Exception)
                {
                }
            }
        }
        async void LoadData()
        {
            if (IsConnected())
            {
                this.BindingContext = this;
                await LoadDatafromDB(true);
            }
            else
            {
                IsBusy = false;
                // Choosing "Try again" reruns LoadData, repeating until connected or cancelled.
                // Choosing Cancel pops the page.
                var userAction = await DisplayAlert("Books Market", "No internet connection", "Try again", "Cancel");
                if (userAction)
                {
                    LoadData();
                }
                else
                {
                    await Navigation.PopAsync();
                }
            }
        }
        /// <summary>
        /// ShowLoading controls whether IsBusy is raised and then cleared on success. The no-data
        /// and error paths clear IsBusy in every case.
        /// </summary>
        async Task LoadDatafromDB(bool ShowLoading)
        {
            if (ShowLoading)
            {
                IsBusy = true;
            }
            Bll.AppDataBll BAL = new Bll.AppDataBll();
            try
            {
                IEnumerable<Model.Notification> newslst = await BAL.GetNotifications(Xamarin.Essentials.Preferences.Get("UserID",0).ToString());
                // A null result swaps the list for the no-data frame. An empty but non-null result
                // is bound as it is, with lstcount 0.
                if (newslst != null)
                {
                    lstcount = newslst.Count();
                    NewsList.ItemsSource = newslst;
                    if (ShowLoading)
                    {
                        IsBusy = false;
                    }
                }
                else
                {
                    Framenodata.IsVisible = true;
                    NewsList.IsVisible = false;
                    lblnodata.Text= "You have no notification yet";
                    IsBusy = false;
                }
            }
            catch (Exception)
            {
                await DisplayAlert("Books Market", "Cannot retrieve notifications at this time , please try again later..", "Ok");
                IsBusy = false;
            }
        }

        private void NewsList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection at the end raises this handler again with a null item. The
            // outer catch absorbs the null access that follows.
            Model.Notification SeletedRec = e.SelectedItem as Model.Notification;
            try
            {
                if (!string.IsNullOrEmpty(SeletedRec.URL))
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(encparentid))
                            Device.OpenUri(new Uri(SeletedRec.URL+"?uid="+ encparentid));
                        else
                            Device.OpenUri(new Uri(SeletedRec.URL));
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            catch (Exception)
            {

            }
            // Resetting the selection lets the same entry be tapped again.
            NewsList.SelectedItem = null;
        }

        private async void NewsList_Refresh(object sender, EventArgs e)
        {
            if (IsConnected())
            {
                await LoadDatafromDB(true);
                // Stops the list's pull-to-refresh indicator once the reload finishes.
                NewsList.EndRefresh();
                IsBusy = false;
            }
            else
            {
                IsBusy = false;
                var userAction = await DisplayAlert("Books Market", "No internet connection", "Try again", "Cancel");
                if (userAction)
                {
                    // "Try again" re-enters this handler. Cancel leaves the current list as it is.
                    NewsList_Refresh(sender, e);
                }
            }
        }
    }
}
