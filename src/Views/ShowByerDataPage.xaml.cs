/*
 * Shows a book's owner contact details and lets the user email, call or message the owner on
 * WhatsApp. The Book passed in becomes the binding context and is kept in a field, so each tap
 * handler can pass its ID to Log after a contact attempt. Each handler reads the recipient from a
 * label rather than from the book. Failures are turned into an alert instead of escaping the
 * handler.
 */
using BookStore.Contracts.Services.General;
using BookStore.Model;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShowByerDataPage : BasePage
    {
        Book book;
        public ShowByerDataPage()
        {
            InitializeComponent();
        }
        public ShowByerDataPage(Book b)
        {
            InitializeComponent();
            BindingContext = b;
            book = b;
            // Only the first 8 characters are shown, e.g. "0501234567" becomes "05012345****"; a
            // null or shorter number shows just "****".
            if (b.OwnerMobile != null && b.OwnerMobile.Length >= 8)
                lblmobilestar.Text = b.OwnerMobile.Substring(0, 8) + "****";
            else
                lblmobilestar.Text = "****";
        }
         async void SendMail_Tapped(object sender, EventArgs e)
        {
           
            List<string> receipes = new List<string>();
            receipes.Add(lblemail.Text);

            // Log is reached only after ComposeAsync finishes without throwing; unsupported
            // devices get a specific alert, any other failure a generic one.
            try
            {
                var message = new EmailMessage
                {
                    Subject = "Request for book",
                    Body = "",
                    To = receipes,
                };
                await Email.ComposeAsync(message);

                Log("email to" , book.ID);
            }
            catch (FeatureNotSupportedException fbsEx)
            {
                await DisplayAlert("Books Market", "Email is not supported on this device", "Ok");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Books Market", "Error occured, please try again later..", "Ok");
            }
        }
        void Call_Tapped(object sender, EventArgs e)
        {
            try
            {
                Xamarin.Essentials.PhoneDialer.Open(lblmobile.Text);
                Log("call ", book.ID);
            }
            catch (ArgumentNullException anEx)
            {
                 // These alerts are not awaited, since this handler is synchronous.
                 DisplayAlert("Books Market", "No number", "Ok");
            }
            catch (FeatureNotSupportedException ex)
            {
                 DisplayAlert("Books Market", "Phone Dialer is not supported on this device", "Ok");
            }
            catch (Exception other)
            {
                 DisplayAlert("Books Market", "Error occured, please try again later..", "Ok");
            }
        }
         async void whatsapp_Tapped(object sender, EventArgs e)
        {
            try
            {
                // A null label text makes Trim throw, which lands in the catch and shows "Cannot
                // open Whatsapp".
                string ownerMobile = lblmobile.Text.Trim();
                if (Device.RuntimePlatform == Device.Android)
                {
                    // Replace rewrites every occurrence of "00966", not only a leading one.
                    Xamarin.Forms.OpenWhatsApp.Chat.Open(ownerMobile.Replace("00966" , "+966"), null);
                    Log("whatsapp Owner "+ ownerMobile  , book.ID);
                }
                // Only the Android branch calls Log; on platforms other than Android and iOS
                // nothing happens.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    DependencyService.Get<IWhatsapp>().sendMessage(ownerMobile.Replace("00966" , "+966"));
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Books Market", "Cannot open Whatsapp", "ok");
            }
        }
    }
}
