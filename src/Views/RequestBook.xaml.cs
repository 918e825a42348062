/*
 * Shows the signed-in customer's book requests, adds a request from the serial number and title
 * fields, and deletes a tapped request after confirmation. The customer is identified by the
 * stored UserID preference, and every service call goes through Bookbll. LoadData runs when the
 * page is built and again after each insert or delete, so the list reflects the latest server
 * state.
 */
using System;
using System.Collections.Generic;
using BookStore.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestBook : BasePage
    {
        public RequestBook()
        {
            InitializeComponent();
            // LoadData is async void, so the constructor returns before the list is filled.
            LoadData();
        }

        private async void LoadData()
        {
            if (IsConnected())
            {
                // Zero is the fallback when no UserID is stored; in that case neither the list nor
                // the no-data frame is changed.
                int userID = Preferences.Get("UserID", 0);
                if (userID != 0)
                {
                    var bl = new Bll.Bookbll();
                    IEnumerable<Request> myrequest = await bl.GetCustomerRequests(userID.ToString());
                    // Only a null result shows the no-data frame; an empty sequence still shows
                    // the list, with no rows.
                    if (myrequest != null)
                    {
                        Framenodata.IsVisible = false;
                        lstt.IsVisible = true;
                        lstt.ItemsSource = myrequest;
                        lstt.BindingContext = myrequest;
                    }
                    else
                    {
                        Framenodata.IsVisible = true;
                        lstt.IsVisible = false;
                    }
                }
            }

        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Read before the connectivity check; with no stored value the request carries UserID
            // 0.
            var userID = Preferences.Get("UserID", 0);
            if (IsConnected())
            {
                // Only the serial number is required; the title may be empty.
                if (!string.IsNullOrEmpty(txtbarcode.Text))
                {
                    var bl = new Bll.Bookbll();
                    var req = new Request { ISBN = txtbarcode.Text, Title = txttitle.Text, UserID = userID };
                    await bl.InsertRequest(req);
                    await DisplayAlert("Books Market", "You will be notified when the book is available ", "Ok");
                    txtbarcode.Text = "";
                    txttitle.Text = "";
                    // Fields are cleared first, then the list is reloaded so the new request
                    // appears.
                    LoadData();
                } else {
                    await DisplayAlert("Books Market", "Add book serial no.", "Ok");        
                 }
               }
           }

        private async void lstt_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item != null)
            {
                try
                {
                    var request = (Request)e.Item;
                    if (request != null)
                    {
                        var answer = await DisplayAlert("Books Market", "Delete request for this book " + request.ISBN + " " + request.Title, "OK", "Cancel");
                        if (answer)
                        {
                            if (IsConnected())
                            {
                                var bl = new Bll.Bookbll();
                                await bl.DeleteCustomerRequest(request.ISBN, "0", request.ID.ToString());
                                LoadData();
                            }

                        }
                        // Clears the highlight whether the user confirmed or cancelled.
                        lstt.SelectedItem = null;
                    }
                }
                catch (Exception)
                {
                    // A failing cast or delete call ends here with a generic alert.
                    await DisplayAlert("Books Market", "Error occured, please try again later..", "Ok");
                }

            }

        }
    }
}
