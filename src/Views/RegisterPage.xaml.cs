/*
 * Drives a sign-up form. The register tap validates every field, checks the server for a duplicate
 * email or mobile, and after two confirmations stores a temporary record and sends a one-time code
 * to the mobile. Verification happens on a modal page whose callback triggers the final insert.
 * After that insert, the new id and profile are kept in Preferences, push topics are subscribed
 * and the app's root page is replaced. The chosen city comes back from a modal page through
 * SetCity, which fills a label whose text doubles as the city id.
 */
using System;
using BookStore.Bll;
using BookStore.Contracts.Services.General;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore.Views
{
    public partial class RegisterPage : BasePage
    {

        IPhoneAuth _iaccount; //phone auth service
        bool _codeRequested;//verification code has been requested
        public RegisterPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Runs validation first, and contacts the server only when every field passes and a
        /// connection exists; the email and mobile lookups run one after the other, and both alerts
        /// can show if both are taken.
        /// </summary>
        async void Reg_Tapped(object sender, EventArgs e)
        {

            if (isvlaid())
            {


                bool flg = true;

                if (IsConnected())
                {
                    bool emailexist = await checkemail(); //check if email exists
                    bool mobexist = await checkmobile(); //check if mobile exists
                    if (emailexist)
                    {
                        flg = false;
                        await DisplayAlert("Books Market", "This email has been registered before , choose another one..", "Ok");
                    }
                    if (mobexist)
                    {
                        flg = false;
                        await DisplayAlert("Books Market", "This mobile number has been registered before , choose another one..", "Ok");
                    }
                    // flg stays true only when neither lookup found a match.
                    if (flg)
                    {
                        // Register is async void, so this handler returns without waiting for the
                        // dialogs that follow.
                        Register();
                    }
                }
                else
                {
                    await DisplayAlert("Books Market", "No internet connection", "Ok");
                }


            }

        }
        async void Register()
        {
            // The typed digits get the international prefix for sending the code, e.g. 501234567
            // becomes +966501234567, while stored and checked values use the 00966 form.
            string mob = "+966" + txtmobile.Text.Trim();
            if (await DisplayAlert("Books Market", "Take into your account that your registered mobile number will be displayed beside your book advertisements", "Ok", "Cancel"))
            {
                if (await DisplayAlert("Books Market", "Verfication code will be send to  " + mob, "Ok", "Cancel"))
                {
                    // Both calls are async void and not awaited, so the temporary insert and the
                    // code request proceed concurrently rather than one after the other.
                    SaveTmpPerson(); //save temporary person
                    sendCode(mob); //send  verification code to this mobile
                }
            }
        }

        async void SaveTmpPerson() //save temporary person in DB
        {
            if (IsConnected())
            {
                Model.Person p = new Model.Person();
                p.Email = txtemail.Text;
                p.Name = txtname.Text;
                // lblcityid holds the id set by SetCity; validation has already rejected an empty
                // value, so this parses the id chosen on the city page.
                p.CityID = int.Parse(lblcityid.Text);
                p.CountryID = 1; //saudi arabia
                p.Password = txtpass.Text;
                p.Mobile = "00966" + txtmobile.Text; //mob with tel code
                Customerbll cust = new Customerbll();
                await cust.InsertTmp(p);
            }

        }
        async void sendCode(string mob)
        {
            try
            {
                // Resolves the platform implementation of IPhoneAuth at call time; any exception
                // here, including one from navigation, lands in the catch and shows one generic
                // alert.
                await DependencyService.Get<IPhoneAuth>().SendOtpCodeAsync(mob);
                // Set only once the send completes without throwing.
                _codeRequested = true;
                //navigate to Verification Page
                ModalPages.VerifyPage vp = new ModalPages.VerifyPage();
                // The handler stays attached to this VerifyPage instance; whenever it raises
                // CallbackEvent the person is inserted, and its sender and argument are ignored.
                vp.CallbackEvent += delegate (object sender, object e) {
                    SavePerson(); //save person in DB after callback from Verification Page
                };
                await Navigation.PushModalAsync(vp);

            }
            catch (Exception)
            {
                await DisplayAlert("Books Market", "Error occured, please try again later..", "Ok");
            }
        }

        /// <summary>
        /// Rebuilds the person from the current form fields rather than from the temporary record,
        /// so the saved values are those on screen when verification finishes.
        /// </summary>
        async void SavePerson()//save person in DB after verification
        {
            if (IsConnected())
            {
                Model.Person p = new Model.Person();
                p.Email = txtemail.Text;
                p.Name = txtname.Text;
                p.CityID = int.Parse(lblcityid.Text);
                p.CountryID = 1;
                p.Password = txtpass.Text;
                p.Mobile = "00966" + txtmobile.Text; //with country code
                Customerbll cust = new Customerbll();
                int id = await cust.Insert(p);
                // Insert reporting 0 is treated as failure; any other value is taken as the new
                // user's id.
                if (id == 0)
                { //if error occured
                    await DisplayAlert("Books Market", "cannot insert user at this tiime....", "Ok");
                }
                else
                { //data saved in server
                    await DisplayAlert("Books Market", "successfully added ", "Ok");

                    // UserID ends up set to the new id either way, replacing any id stored by an
                    // earlier session.
                    if (!Xamarin.Essentials.Preferences.ContainsKey("UserID"))
                    {
                        Xamarin.Essentials.Preferences.Set("UserID", id);
                    }
                    else
                    {
                        Xamarin.Essentials.Preferences.Set("UserID", id);
                    }

                    Xamarin.Essentials.Preferences.Set("Email", p.Email);
                    Xamarin.Essentials.Preferences.Set("Name", p.Name);
                    Xamarin.Essentials.Preferences.Set("CityID", p.CityID);
                    // The city name comes from the display label, matching the CityID taken from
                    // lblcityid.
                    Xamarin.Essentials.Preferences.Set("City", lbcity.Text);
                    /////add subcription for notifictation
                    NotificationSubscrip(id.ToString());

                    // Replacing MainPage drops the current navigation stack, so the user cannot go
                    // back into registration.
                    Application.Current.MainPage = new NavigationPage(new HomeTabbedPage());
                }


            }

        }
        /// <summary>
        /// Subscribes to two topics: one named after the person's id and the shared AllUsers topic.
        /// </summary>
        void NotificationSubscrip(string pid)
        {
            CrossFirebasePushNotification.Current.Subscribe(new string[] { pid });
            CrossFirebasePushNotification.Current.Subscribe(new string[] { "AllUsers" });
        }
        /// <summary>
        /// Uses the same 00966 form that the save methods store, so the lookup compares like with
        /// like; the text is trimmed here though not when saving.
        /// </summary>
        async System.Threading.Tasks.Task<bool> checkmobile()
        {
            Customerbll cust = new Customerbll();
            //add telephone  code
            return await cust.chkmobile("00966" + txtmobile.Text.Trim());
        }
        async System.Threading.Tasks.Task<bool> checkemail()
        {
            Customerbll cust = new Customerbll();
            return await cust.chkemail(txtemail.Text.Trim());
        }
        /// <summary>
        /// Checks every field without stopping at the first failure, so all error labels are shown
        /// or hidden in one pass; returns true only if none failed.
        /// </summary>
        bool isvlaid()
        {
            bool ret = true;
            // Empty text and text failing the pattern get the same message; the match is
            // case-insensitive and limited to 250 ms, beyond which Regex.IsMatch throws
            // RegexMatchTimeoutException instead of returning false.
            if (string.IsNullOrEmpty(txtemail.Text))
            {
                ret = false;
                lblerremail.Text = "Enter valid email address";
                lblerremail.IsVisible = true;
            }
            else if (System.Text.RegularExpressions.Regex.IsMatch(txtemail.Text, @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$", System.Text.RegularExpressions.RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250)))
            {
                lblerremail.IsVisible = false;
            }
            else
            {
                ret = false;
                lblerremail.Text = "Enter valid email address";
                lblerremail.IsVisible = true;
            }
            // Names of three characters or fewer fail, e.g. "Ali" is rejected while "Adam" passes.
            if (string.IsNullOrEmpty(txtname.Text) || txtname.Text.Length <= 3)
            {
                ret = false;
                lblerrname.Text = "Enter valid name";
                lblerrname.IsVisible = true;
            }
            else
            {
                lblerrname.IsVisible = false;
            }
            if (string.IsNullOrEmpty(txtpass.Text) || txtpass.Text.Length < 6)
            {
                ret = false;
                lblerrpass.Text = "Enter password. Minimum 6 charachters";
                lblerrpass.IsVisible = true;
            }
            else
            {
                lblerrpass.IsVisible = false;
            }
            // The mobile must be at least nine characters and parse as an int; int tops out at
            // 2147483647, so a larger ten-digit entry such as 5012345678 fails the parse and is
            // flagged too.
            if (string.IsNullOrEmpty(txtmobile.Text) || txtmobile.Text.Length < 9)
            {
                ret = false;
                lblerrmobile.Text = "Enter valid mobile number";
                lblerrmobile.IsVisible = true;
            }
            else
            {
                int n;
                bool isNumeric=int.TryParse(txtmobile.Text,out n);
                if(!isNumeric)
                {
                    ret = false;
                    lblerrmobile.Text = "Enter valid mobile number";
                    lblerrmobile.IsVisible = true;
                }
                else
                   lblerrmobile.IsVisible = false;
            }
            // Empty means SetCity has not received a city name.
            if(string.IsNullOrEmpty(lblcityid.Text))
            {
                ret = false;
                lblerrcity.Text = "Choose city";
                lblerrcity.IsVisible = true;
            }
            else
            {
                lblerrcity.IsVisible = false;
            }
            // The checkbox must be ticked; opening the agreement page alone does not satisfy this.
            if (chk.IsChecked==false)
            {
                ret = false;
                lblerragrree.IsVisible = true;
                lblerragrree.Text = "Please read and accept Terms of use";
            }
            else
            {
                lblerragrree.IsVisible = false;
            }
            return ret;
        }
  
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (IsConnected())
            {
                // Passes this page so CityPage can report the choice back through SetCity.
                await Navigation.PushModalAsync(new Views.ModalPages.CityPage(this, 1));
            }
            else
            {
                await DisplayAlert("Books Market", "No internet connection", "Ok");
            }

        }
        /// <summary>
        /// An empty or null name resets the label to its placeholder and clears the id, which makes
        /// validation ask for a city again.
        /// </summary>
        public void SetCity(string s, int id)
        {
            if (!string.IsNullOrEmpty(s))
            {
                lbcity.Text = s;
                lblcityid.Text = id.ToString();
            }
            else
            {
                lbcity.Text = "Select City";
                lblcityid.Text = null;
            }

        }

        async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new ModalPages.UserAgrreemntPage());

        }

        // The "Login" toolbar item: back to the sign-in page this page was opened from.
        async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }
    }
}
