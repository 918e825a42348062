/*
 * Modal page that checks a one-time phone code and runs a two-stage countdown before offering
 * WhatsApp support. The constructor's one-second timer shows "01:58" down to "01:00", then hands
 * off to calltimer, which shows "00:58" down to "00:00". After that, the timer panel is swapped
 * for the support panel. The verify button asks the platform IPhoneAuth service to check the code,
 * raises CallbackEvent on success and closes the modal.
 */
using BookStore.Bll;
using BookStore.Contracts.Services.General;
using BookStore.Model;
using System;
using Xamarin.Forms;
using Xamarin.Forms.OpenWhatsApp;
using Xamarin.Forms.Xaml;

namespace BookStore.Views.ModalPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifyPage : BasePage
    {
        /// <summary>
        /// Raised with EventArgs.Empty only after a successful verification, just before the modal
        /// is popped.
        /// </summary>
        public event EventHandler<object> CallbackEvent;

        /// <summary>
        /// Both counters start at 59, and each tick decrements before displaying, so the first
        /// label shown is 58.
        /// </summary>
        int _countSeconds = 59;
        int _countminutes = 59;

        public VerifyPage()
        {
            InitializeComponent();
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                _countSeconds--;
                lbltimer.Text = "01:" + _countSeconds.ToString("00");
                // Convert.ToBoolean on an int is false only at zero, so this stage ends after the
                // tick that shows "01:00". Returning false stops this timer.
                if (Convert.ToBoolean(_countSeconds) == false)
                {
                    calltimer();
                    return false;
                }
                return true;
            });
        }

        private void calltimer()
        {
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                _countminutes--;
                lbltimer.Text = "00:" + _countminutes.ToString("00");
                if (Convert.ToBoolean(_countminutes) == false)
                {
                    // Once both stages reach zero, the support tap target replaces the countdown.
                    stksupport.IsVisible = true;
                    stktimer.IsVisible = false;
                    return false;
                }
                return true;
            });
        }

        private async void btnverify_Clicked(object sender, EventArgs e)
        {
            var txtverificationcode = txtverif.Text;
            try
            {
                var Result = await DependencyService.Get<IPhoneAuth>().VerifyOTPCodeAsync(txtverificationcode);
                if (Result)
                {
                    CallbackEvent(this, EventArgs.Empty);
                    await Navigation.PopModalAsync();
                }
                else
                {
                    await DisplayAlert("Books Market", "Sorry verification code is not correct..", "ok");
                    // A wrong code also closes the page, so retrying means reopening it.
                    await Navigation.PopModalAsync();
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Books Market", "Error occured, please try again later..", "ok");
                // The exception message is logged as an AppError only when connected.
                if (IsConnected())
                {
                    var appData = new AppDataBll();
                    var App_Error = new AppError
                    {
                        Description = ex.Message,
                        Page = "Verify Phone",
                    };
                    await appData.InsertError(App_Error);
                }
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            if (IsConnected())
            {
                try
                {
                    var appDataBll = new AppDataBll();
                    var Setting = await appDataBll.GetAppData();

                    // WhatsApp is opened only for a non-empty support number, which is trimmed
                    // first.
                    if (!string.IsNullOrEmpty(Setting.SupportNo))
                    {
                        Chat.Open(Setting.SupportNo.Trim(), "Welocme , please confirm my mobile number");
                    }
                }
                catch (Exception)
                {
                    await DisplayAlert("Books Market", "Cannot open Whatsapp", "ok");
                }
            }
        }
    }
}
