/*
 * Builds a share message with the app's Android and iOS links and opens the platform share sheet,
 * and supplies a data template that shows each bound item as a cached image. The links are fetched
 * only while a connection is reported; while offline the user can keep retrying or cancel. Any
 * failure ends in a single alert.
 */
using BookStore.Bll;
using BookStore.Model;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Plugin.Media;
using Plugin.FirebasePushNotification;
using Plugin.Connectivity;
using ZXing.Net.Mobile.Forms;
using System.Net.Http;
using FFImageLoading.Forms;

namespace BookStore.Views
{
    public partial class BookDetails : BasePage
    {
        async void ShareBook()
        {
            string apply_link = string.Empty;
            try
            {
                bool tryAgain;
                // The loop runs again only when the user taps Try again while offline; Cancel
                // leaves apply_link empty, so no share sheet opens.
                do
                {
                    tryAgain = false;
                    if (IsConnected())
                    {
                        var availableData = await new AppDataBll().GetAppData();

                        // Both links are joined into one string, separated by a space and a
                        // newline.
                        apply_link = availableData.AndroidUrl + " \n" + availableData.IosURL;
                    }
                    else
                    {
                        var answer = await DisplayAlert("Books Market", "No internet connection", "Try again", "Cancel");
                        if (answer)
                            tryAgain = true;
                    }
                } while (tryAgain);

                if (!string.IsNullOrEmpty(apply_link))
                {
                    await Share.RequestAsync(new ShareTextRequest
                    {
                        Title = "Books Market",
                        Text = "Salam Alikom, I found this book " + b.Title + "  at Books Market You can download the app from the following links  " + apply_link
                    });
                }

                // This runs whether or not the share sheet was shown.
                Log("Share book " + b.Title + "_Bookid_" + b.ID);
            }
            catch (Exception)
            {
                // Any exception from fetching the links or from sharing lands here.
                await DisplayAlert("Books Market", "Cannot share at this time, try again later..", "Ok");
                IsBusy = false;
            }
        }

        DataTemplate CreateImageTemplate()
        {
            return new DataTemplate(() =>
            {
                var image = new CachedImage
                {
                    CacheDuration = TimeSpan.Zero,
                    Margin = new Thickness(0),
                    Aspect = Aspect.AspectFit
                };
                // The path "." binds the image source to the whole item rather than to one of its
                // properties.
                image.SetBinding(CachedImage.SourceProperty, ".");

                return new ContentView { Content = image };
            });
        }
    }
}
