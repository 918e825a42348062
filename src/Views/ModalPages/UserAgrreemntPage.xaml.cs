/*
 * Shows a user agreement in a modal web view: the constructor starts loading, and the page closes
 * on tap. Loading loops while the connection check fails, offering a retry each time.
 */
using BookStore.Helpers;
using BookStore.Bll;
using BookStore.Model;
using BookStore.Models;
using FFImageLoading.Forms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore.Views.ModalPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserAgrreemntPage : BasePage
    {
        public UserAgrreemntPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent so that the web view exists; the constructor does not
            // await it.
            LoadData();
        }


        private async void LoadData()
        {
            var tryAgain = true;
            while (tryAgain)
            {
                // Cleared each pass so that the loop ends unless the user asks to retry.
                tryAgain = false;
                if (this.IsConnected())
                {

                    var data =await new AppDataBll().GetAppData();
                    // A failed request (null data) or an empty address leaves the web view unset.
                    if (!string.IsNullOrEmpty(data?.UserAgrrement))
                        web.Source = data.UserAgrrement;
                }
                else
                {
                    // DisplayAlert returns true for "Try again", which repeats the connection
                    // check, and false for "Cancel".
                    tryAgain = await DisplayAlert("Books Market",
                                    "No internet connection",
                                    "Try again", "Cancel");
                }
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

   
    }
}
