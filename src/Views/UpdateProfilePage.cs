/*
 * Lets a signed-in customer edit their name, city and password. The constructor fills the form
 * from values kept in Preferences under "UserID", "Name", "City" and "CityID". SetCity writes a
 * chosen city's name and id into two labels, and the name/city handler later reads them back from
 * there. Both save handlers send a Person built from the form and the stored UserID through
 * Customerbll. When there is no connection, they call themselves again if the user picks "Try
 * again".
 */
using System;
using System.Linq;
using BookStore.Bll;
using BookStore.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace BookStore.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateProfilePage : BasePage
    {
        public UpdateProfilePage()
        {
            InitializeComponent();
            // LoadData writes to named controls, so it has to run after InitializeComponent has
            // created them.
            LoadData();
        }
        /// <summary>
        /// load all data
        /// </summary>
        private void LoadData()
        {
            // With no stored UserID the fields keep their XAML defaults. Otherwise a missing Name
            // or City comes back as null.
            if (Preferences.ContainsKey("UserID"))
            {
                txtname.Text = Preferences.Get("Name", (string)null);
                lbcity.Text = Preferences.Get("City", (string)null);
                // CityID is stored as an int. A missing value reads as 0 and shows as "0", which
                // the update handler treats as no city chosen.
                lblcityid.Text = Preferences.Get("CityID",0).ToString();
            }
        }
        /// <summary>
        /// change password
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Both boxes must hold text. If either is empty, only the "Confirm password again"
            // alert appears.
            if (!string.IsNullOrEmpty(txtpass.Text) && !string.IsNullOrEmpty(txtconfpass.Text))
            {
                // A password shorter than 6 characters, for example the five-character "abc12",
                // shows the inline error and stops here.
                if (string.IsNullOrEmpty(txtpass.Text) || txtpass.Text.Length <6)
                {
                    lblerrpass.Text = "Enter password. Minimum 6 charachters";
                    lblerrpass.IsVisible = true;
                }
                else
                {
                    lblerrpass.IsVisible = false;
                    // If the confirmation differs from the password, the handler ends without any
                    // message.
                    if (txtconfpass.Text == txtpass.Text)
                    {
                        if (IsConnected())
                        {
                            Customerbll customerbll = new Customerbll();
                            Person person = new Person();
                            // The ID comes from Preferences and is 0 if no UserID is stored.
                            person.ID = Preferences.Get("UserID", 0);
                            person.Password = txtpass.Text;
                            if (await customerbll.ChangePassword(person))
                            {
                                await DisplayAlert("Books Market", "Your password had been changed successfully..", "Ok");
                            }
                            else
                            {
                                await DisplayAlert("Books Market", "Error occured, please try again later..", "Ok");
                            }
                        }
                        else
                        {
                            var answer = await DisplayAlert("Books Market", "No internet connection", "Try again", "Cancel");
                            if (answer)
                            {
                                // The retry is not awaited and reads the text boxes again, so any
                                // edits made in the meantime are used. Each retry with the
                                // connection still down shows the dialog again.
                                TapGestureRecognizer_Tapped(sender, e);

                            }

                        }
                    }
                }               

            }
            else
            {
                await DisplayAlert("Books Market", "Confirm password again", "Ok");
            }
        }
        /// <summary>
        /// update name and city
        /// </summary>
        private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            // An empty name makes the tap do nothing.
            if (!string.IsNullOrEmpty(txtname.Text))
            {
                // "0" (LoadData with no stored CityID), "" (the XAML) and null (SetCity) all mean
                // no city chosen, and nothing is sent.
                if(!string.IsNullOrEmpty(lblcityid.Text) && lblcityid.Text != "0")
                {
                    if (IsConnected())
                    {
                        Customerbll customerbll = new Customerbll();
                        Person person = new Person();
                        person.ID = Preferences.Get("UserID", 0);
                        person.Name = txtname.Text;
                        // The label holds text written by LoadData or SetCity, so a value like
                        // "12" parses to 12.
                        person.CityID = int.Parse(lblcityid.Text);
                        person.City = lbcity.Text;
                        if (await customerbll.Update(person))
                        {
                            await DisplayAlert("Books Market", "Data updated successfully..", "Ok");

                            // Preferences are written only after the server reports success, so
                            // the next LoadData shows the saved values.
                            Preferences.Set("Name",txtname.Text);
                            Preferences.Set("City",lbcity.Text);
                            // The id is stored as an int to match the Get("CityID", 0) call in
                            // LoadData.
                            Preferences.Set("CityID", person.CityID);
                        }
                        else
                        {
                            await DisplayAlert("Books Market", "Error occured, please try again later..", "Ok");
                        }
                    }
                    else
                    {
                        var answer = await DisplayAlert("Books Market", "No internet connection", "Try again", "Cancel");
                        if (answer)
                        {
                            TapGestureRecognizer_Tapped_1(sender, e);

                        }

                    }
                }

            }
        }
        /// <summary>
        /// select city
        /// </summary>
        private async void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            if (IsConnected())
            {
                // The city page receives this page instance and the value 1, and it is shown
                // modally on top of this page.
                await Navigation.PushModalAsync(new Views.ModalPages.CityPage(this,1));
            }
            else
            {

                await DisplayAlert("Books Market", "No internet connection", "Ok");

            }
        }
        /// <summary>
        /// get selected city data from city listing page
        /// </summary>
        /// <param name="s">city name</param>
        /// <param name="id">city id</param>
        public void SetCity(string s,int id)
        {
            // An empty name resets the label to its prompt and clears the id, so the update
            // handler skips sending until a city is chosen.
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
    }
}
