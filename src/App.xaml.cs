using System.Linq;
using BookStore.Views;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            // MenuStyle looks up "droid" and "FontIcons" as static resources, so it is merged only
            // once App.xaml's keys are in place.
            Resources.MergedDictionaries.Add(new Style.MenuStyle());

            MainPage = new NavigationPage(new HomeTabbedPage());

            // A tapped push notification opens the notifications list, which logs the data it
            // came with.
            CrossFirebasePushNotification.Current.OnNotificationOpened += (s, p) =>
            {
                string data = string.Join(",", p.Data.Select(d => d.Key + "=" + d.Value));
                Device.BeginInvokeOnMainThread(async () => await MainPage.Navigation.PushAsync(new NotificationsPage(data)));
            };
        }
    }
}
