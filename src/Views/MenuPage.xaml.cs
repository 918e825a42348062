using System;
using Xamarin.Forms.Xaml;

namespace BookStore.Views
{
    /// <summary>
    /// The "My Account" tab: one row for each account page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : BasePage
    {
        public MenuPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every handler pushes a new page with PushAsync, which Xamarin.Forms refuses unless this
        /// page sits inside a NavigationPage.
        /// </summary>
        async void UpdateProfile_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new UpdateProfilePage());
        }

        async void MyBooks_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MyBooksPage());
        }

        async void Favs_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new FavsPage());
        }

        async void RequestBook_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new RequestBook());
        }

        async void Notifications_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new NotificationsPage());
        }

        async void Web_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new WebPage());
        }
    }
}
