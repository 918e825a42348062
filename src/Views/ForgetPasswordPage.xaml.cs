using System;
using BookStore.Constants;
using BookStore.Model;
using BookStore.Repository;
using Xamarin.Forms.Xaml;

namespace BookStore.Views
{
    /// <summary>
    /// Asks the server to e-mail the password of the account with the given e-mail.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgetPasswordPage : BasePage
    {
        public ForgetPasswordPage()
        {
            InitializeComponent();
        }

        private async void frmsend_Tapped(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtemail.Text))
            {
                await DisplayAlert("Books Market", "Please enter your email", "Ok");
                return;
            }
            // Checked after the empty-field check, so an empty field is reported even when
            // offline.
            if (!IsConnected())
            {
                await DisplayAlert("Books Market", "No internet connection", "Ok");
                return;
            }
            bool sent;
            try
            {
                string url = ApiConstants.BaseWCFUrl + ApiConstants.ForgetPassword;
                // Only Email is set, and it is trimmed.
                sent = await new GenericRepository().PostAsync<Person, bool>(url, new Person { Email = txtemail.Text.Trim() }, "");
            }
            catch (Exception)
            {
                // Any exception gets this generic message; only a false answer means the address
                // is unknown.
                await DisplayAlert("Books Market", "Error occured, please try again later..", "Ok");
                return;
            }
            if (sent)
            {
                await DisplayAlert("Books Market", "Your password has been sent to your email", "Ok");
                // Goes back only on success; otherwise the user stays on the page to correct the
                // address.
                await Navigation.PopAsync();
            }
            else
            {
                await DisplayAlert("Books Market", "This email is not registered", "Ok");
            }
        }
    }
}
