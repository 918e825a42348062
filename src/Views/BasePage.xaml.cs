/*
 * Provides a base content page that tracks busy and connectivity state as bindable properties,
 * raising PropertyChanged through one OnPropertyChanged helper. Connectivity can be read once
 * through ConnectionService or followed through CrossConnectivity events that update Connected.
 * ChkLogin decides login state from the stored UserID preference, and Log records an action only
 * when a connection is available.
 */
using System;
using System.Collections.Generic;
using BookStore.Bll;
using BookStore.Bll.Annotations;
using BookStore.Model;
using BookStore.Services.General;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugin.Connectivity.Abstractions;
using Plugin.Connectivity;

namespace BookStore.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BasePage : ContentPage, System.ComponentModel.INotifyPropertyChanged
    {
        private List<string> lsttPagesNames;
        public BasePage()
        {
            InitializeComponent();
            // Fills a private list with six fixed page names; it is set only here.
            lsttPagesNames = new List<string>();
            lsttPagesNames.Add("About");
            lsttPagesNames.Add("ChangePasswordPage");
            lsttPagesNames.Add("CourseCataloge");
            lsttPagesNames.Add("MyCourseList");
            lsttPagesNames.Add("NotifyPage");
            lsttPagesNames.Add("PrivacyPage");
        }
        private bool isOpenedFromNotificationPage;
        public bool IsOpenedFromNotificationPage
        {
            get { return isOpenedFromNotificationPage; }
            // CallerMemberName supplies the property name, so no argument is passed.
            set { isOpenedFromNotificationPage = value; OnPropertyChanged(); }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            set { _isBusy = value; OnPropertyChanged(nameof(IsBusy)); }
        }
        bool _isconnected;
        public bool Connected
        {
            get { return _isconnected; }
            set { _isconnected = value; OnPropertyChanged(nameof(Connected)); }
        }
        public bool IsConnected()
        {
            ConnectionService _conn = new ConnectionService();
            if (_conn.IsConnected)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public bool CheckWifiContiniusly()
        {
            // Each change event copies its IsConnected value into Connected, which notifies
            // bindings.
            CrossConnectivity.Current.ConnectivityChanged += (sender, args) =>
            {
                Connected = args.IsConnected;
            };
            // Returns Connected as it stands at this call, not a value from the handler just
            // attached.
            return Connected;
        }
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(
          [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Does nothing when no handler is attached.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        bool exittconf;
        /// <summary>
        /// A missing UserID key returns false silently, a stored 0 shows a not-logged-in alert and
        /// returns false, and any other value returns true; the alert is not awaited.
        /// </summary>
        public bool ChkLogin()
        {
            bool isLoggedIn = false;
            if (Preferences.ContainsKey("UserID"))
            {
                if (Preferences.Get("UserID", 0) == 0)
                {
                    DisplayAlert("Books Market", "not login", "ok");
                    return false;
                }
                else
                {
                    isLoggedIn = true;
                }
            }
            else
                isLoggedIn = false;
            return isLoggedIn;
        }
        /// <summary>
        /// Being async void, callers cannot await it; bookid stays 0 for actions tied to no book.
        /// </summary>
        public async void Log(string action, int bookid = 0 )
        {
            if (IsConnected())
            {
                // Errors from creating AppDataBll or inserting the log are caught and dropped.
                try
                {
                    AppDataBll _AppDataBll = new AppDataBll();
                    await _AppDataBll.Insertlog(new Log { Action = action, BookID = bookid });

                }
                catch (Exception)
                {
                }
            }
        }
    }
}
