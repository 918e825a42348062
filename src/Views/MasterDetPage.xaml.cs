/*
 * Menu tap handlers replace the detail area with a new navigation stack for the chosen page and
 * close the menu. Adding a book first checks a stored user id in preferences: a nonzero id counts
 * as logged in, otherwise the login path runs.
 */
using BookStore.Models;
using BookStore.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Acr.UserDialogs;
using Plugin.FirebasePushNotification;

namespace BookStore.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterDetPage : MasterDetailPage
    {
        public MasterDetPage()
        {
            InitializeComponent();
           
            // The product list is the starting detail page, and the menu starts closed.
            this.Detail = new NavigationPage(new ProductListPage());
            this.IsPresented = false;
        }
        
        private void Booklist_Tapped(object sender, EventArgs args)
        {
            this.Detail = new NavigationPage(new ProductListPage());
            this.IsPresented = false;
        }

        private void Srch_Tapped(object sender, EventArgs args)
        {
        }

        private void Addbook_Tapped(object sender, EventArgs args)
        {
            if (ChkLogin())
            {
                this.Detail = new NavigationPage(new AddBookPage());
                this.IsPresented = false;
            }
            else
            { ShowLoginPage(); }
        }
        private async void ShowLoginPage()
        {
        }


        private void MyBooks_Tapped(object sender, EventArgs args)
        {
            this.Detail = new NavigationPage(new MyBooksPage());
            this.IsPresented = false;
        }

        private void BookCat_Tapped(object sender, EventArgs args)
        {
            this.Detail = new NavigationPage(new MyBooksPage());
            this.IsPresented = false;
        }
       
        /// <summary>
        /// Returns true only when the "UserID" preference exists and is nonzero. A missing key is
        /// stored as 0, so later calls still return false until a real id is saved.
        /// </summary>
        public bool ChkLogin()
        {
            bool res = false;
            if (Xamarin.Essentials.Preferences.ContainsKey("UserID"))
            {
                if (Xamarin.Essentials.Preferences.Get("UserID", 0) == 0)
                {
                    // A zero id also resets the app's in-memory UserID property to 0.
                    Application.Current.Properties["UserID"] = 0;
                  
                }
                else
                    res = true;
            }
            else
            {
                Xamarin.Essentials.Preferences.Set("UserID", 0);
                res = false;
            }
            return res;
        }

    }
}
