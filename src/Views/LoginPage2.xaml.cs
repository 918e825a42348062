/*
 * Runs the sign-in screen. A tap on login checks that both fields are filled, then sends the
 * trimmed email and password to Customerbll.Login. A non-null account has its ID, Name, Email,
 * City and CityID saved to Preferences and is subscribed to push topics. The page then raises
 * CallbackEvent and pops itself off the navigation stack. A null account shows an alert. Other
 * taps push the register or forgot-password pages.
 */
using BookStore.Bll;
using BookStore.Model;
using BookStore.Views;
using Plugin.FirebasePushNotification;
using Syncfusion.SfBusyIndicator.XForms;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage2 : BasePage
    {
        /// <summary>
        /// Raised with EventArgs.Empty after a successful login, just before the page pops.
        /// </summary>
        public event EventHandler<Object>
                        CallbackEvent;
        public LoginPage2()
        {


            InitializeComponent();


        }
  

        private async void frmregister_Tapped(object sender, EventArgs e)
        {

            await Navigation.PushAsync(new RegisterPage());
        }

        private async void forgetpass_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ForgetPasswordPage());
        }
        private async void frmlogin_Tapped(object sender, EventArgs e)
        {
            bool ischeck = true;
            // Null or empty fields stop here, but whitespace-only input passes this check and is
            // trimmed to empty before login.
            if (string.IsNullOrEmpty(txtemail.Text) || string.IsNullOrEmpty(txtpass.Text))
            {
                await this.DisplayAlert("Books Market", "Please enter username and password", "Ok");
                ischeck = false;
            }
            if (ischeck)
            {
                // Loginperson is async void and not awaited, so this handler returns before the
                // login call finishes.
                Loginperson();
            }
          
        }

        async void Loginperson()
        {
            Customerbll customerbll = new Customerbll();
            Person person = new Person()
            {
                Email = txtemail.Text.Trim(),
                Password = txtpass.Text.Trim()

            };

            var account = await customerbll.Login(person);
            if (account != null)
            {
                // Each key is set on every successful login, so Preferences always hold the most
                // recent account's values.
                if (!Preferences.ContainsKey("UserID"))
                {
                    Preferences.Set("UserID", account.ID);

                }

                Preferences.Set("UserID", account.ID);
                if (!Preferences.ContainsKey("Name"))
                {
                    Preferences.Set("Name", account.Name);

                }

                Preferences.Set("Name", account.Name);
                if (!Preferences.ContainsKey("Email"))
                {
                    Preferences.Set("Email", account.Email);

                }

                Preferences.Set("Email", account.Email);
                if (!Preferences.ContainsKey("City"))
                {
                    Preferences.Set("City", account.City);

                }

                Preferences.Set("City", account.City);
                if (!Preferences.ContainsKey("CityID"))
                {
                    Preferences.Set("CityID", account.CityID);

                }

                Preferences.Set("CityID", account.CityID);

                // Subscribing happens before the callback, so a callback exception cannot skip it.
                NotificationSubscrip(account.ID.ToString());



                try
                {
                    // With no subscriber, Invoke throws; the empty catch lets navigation continue.
                    CallbackEvent.Invoke(this, EventArgs.Empty);
                }
                catch (Exception)
                {
                }
                await Navigation.PopAsync();
            }
            else
            {
                // Customerbll.Login returns null when the credentials are rejected.
                await this.DisplayAlert("Books Market", "Username or password is not valid", "Ok");
            }
        }
     
        /// <summary>
        /// Subscribes to a topic named by the account ID and to the shared "AllUsers" topic.
        /// </summary>
        void NotificationSubscrip(string pid)
        {

            CrossFirebasePushNotification.Current.Subscribe(new string[] { pid });
           CrossFirebasePushNotification.Current.Subscribe(new string[] { "AllUsers" });
        }
    }
}
