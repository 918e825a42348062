/*
 * Code-behind for the book form page. It adds a new book or edits an existing one. When a `book`
 * is present, LoadBookdata fills the controls and switches the page into edit mode. The save paths
 * then upload each picked `MediaFile` in `files` through Bookbll and join the returned URLs into
 * one comma-separated `BookImagesString`. They then insert or update the book and reset the form
 * with Clr. Hidden labels carry state between handlers as text: the chosen ids (where "0" means
 * nothing chosen), the status id, the book id and the existing image URLs. Delete and barcode
 * lookup run as separate event handlers that also go through Bookbll.
 */
using BookStore.Bll;
using BookStore.Constants;
using BookStore.Model;
using Plugin.FirebasePushNotification;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Syncfusion.SfAutoComplete.XForms;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;

namespace BookStore.Views
{
    public partial class AddBookPage : BasePage
    {
        #region Private objects and Methods

        /// <summary>
        /// Sends the edited book to Bookbll.UpdateBook. When ChkLogin is false, the method returns
        /// without a message or any navigation.
        /// </summary>
        private async void updateBookToDb(Book b)
        {
            Bookbll bb = new Bookbll();


            if (ChkLogin()) // user is already logged in
            {
                bool updated = false;
                using (var prog = UserDialogs.Instance.Progress("Saving..",
                    null, null, true, null))
                {
                    stkbusy.IsVisible = true;
                    stkmain.Opacity = 0.4;
                    // The owner id comes from the "UserID" preference, and is 0 when nothing is
                    // stored. The same id is used to upload each image.
                    int OwnerID = Preferences.Get("UserID", 0);
                    b.OwnerID = OwnerID;
                    b.SchoolName = autoComplete.Text;
                    b.Cuurency = "Sr";
                    string BookImageURLs = string.Empty;

                    // New uploads come first in picking order, followed by the URLs the book
                    // already had. For example, two uploads returning "a" and "b" plus an existing
                    // label of "x,y" give "a,b,x,y".
                    if (files.Count > 0) {
                        foreach (MediaFile f in files) {
                            if (string.IsNullOrEmpty(BookImageURLs)) {
                                BookImageURLs = await bb.UpdateBookImage(OwnerID, f);
                            }
                            else{
                                BookImageURLs = BookImageURLs + "," + await bb.UpdateBookImage(OwnerID, f);
                            }
                        }
                        
                        // The existing URL string is kept only when it is non-empty and is not the
                        // placeholder image. It is appended whole, so all of its comma-separated
                        // entries survive.
                        if(!string.IsNullOrEmpty(lblbookimagesurls.Text) && !lblbookimagesurls.Text.Trim().Equals(AppConstants.DefaultImage)){
                            if (string.IsNullOrEmpty(BookImageURLs))
                            {
                                BookImageURLs = lblbookimagesurls.Text;
                            }
                            else {
                                BookImageURLs = BookImageURLs + "," + lblbookimagesurls.Text;
                            }
                        }

                    }
                    else if (!string.IsNullOrEmpty(lblbookimagesurls.Text) && !lblbookimagesurls.Text.Trim().Equals(AppConstants.DefaultImage)){
                        // No file was picked, so the book keeps only its existing URLs.
                        // BookImageURLs is still empty at this point, so the first branch is the
                        // one taken.
                        if (string.IsNullOrEmpty(BookImageURLs)) {
                            BookImageURLs = lblbookimagesurls.Text;
                        }
                        else
                        {
                            BookImageURLs = BookImageURLs + "," + lblbookimagesurls.Text;
                        }
                    }
                    else {
                        // With no new files and no real existing image, the book is stored with
                        // the placeholder image alone.
                        BookImageURLs = AppConstants.DefaultImage;
                    }

                    // A failed upload answers "err", stored as the placeholder as on insert.
                    b.BookImagesString = BookImageURLs.Replace("err",AppConstants.DefaultImage);

                    // The update result is read before the progress loop runs, so the loop only
                    // animates the dialog afterwards.
                    updated = await bb.UpdateBook(b);
                    // The loop runs 100 steps of 20 ms each, about two seconds. The dialog closes
                    // when the using block ends, after the update has already finished.
                    for (int i = 0; i < 100; i++)
                    {
                        prog.PercentComplete = i;
                        await Task.Delay(20);
                    }
                }
                // Both branches clear the busy overlay and restore full opacity, because the using
                // block has already closed the progress dialog.
                if (updated)
                {
                    stkbusy.IsVisible = false;
                    stkmain.Opacity = 1;

                    // The alert is awaited, so listeners of CallbackEvent are notified and the
                    // page is popped only after the user dismisses it.
                    await DisplayAlert("Books Market", "your book has been sent successfully for the update", "Ok");
                    //Here I am showing the Alert
                    CallbackEvent(this, EventArgs.Empty);
                    //Here I am calling EventHandler  CallbackEvent, means i m invoking the event
                    await Navigation.PopAsync(); Clr();
                }
                else { 
                    // On failure the page stays open with its fields intact, so the user can try
                    // again.
                    stkbusy.IsVisible = false;
                    stkmain.Opacity = 1;
                    await DisplayAlert("Books Market", "Cannot update book at this time , try again later", "Ok"); 
                }
            }
        }

        /// <summary>
        /// Inserts a new book. If the user is not logged in, LoginPage2 is pushed instead, and
        /// nothing is uploaded or saved.
        /// </summary>
        private async void SaveBookToDb(Book b)
        {
            bool saved = false;

            if (ChkLogin()) // user is already logged in
            {
                using (var prog = UserDialogs.Instance.Progress("Saving..",
                    null, null, true, null))
                {
                    stkbusy.IsVisible = true;
                    stkmain.Opacity = 0.4;
                    int OwnerID = Preferences.Get("UserID", 0);
                    b.OwnerID = OwnerID;
                    b.SchoolName = autoComplete.Text;
                    b.Cuurency = "Sr";
                    string BookImageURLs = string.Empty;

                    Bookbll bb = new Bookbll();

                    // A new book has no earlier URLs, so only the uploaded files are joined. With
                    // no files, the placeholder is used.
                    if (files.Count > 0){
                        foreach (MediaFile f in files) {
                            if (string.IsNullOrEmpty(BookImageURLs)) {
                                BookImageURLs = await bb.InsertBookImage(OwnerID, f);
                            }
                            else {
                                BookImageURLs = BookImageURLs + "," + await bb.InsertBookImage(OwnerID, f);
                            }
                        }
                    }
                    else {
                        BookImageURLs = AppConstants.DefaultImage;
                    }

                    // As on update, an "err" answer from an upload is stored as the placeholder
                    // image.
                    b.BookImagesString = BookImageURLs.Replace("err",AppConstants.DefaultImage);

                    // InsertBook's result decides which alert is shown.
                    saved = await bb.InsertBook(b);
                    for (int i = 0; i < 100; i++) {
                        prog.PercentComplete = i;
                        await Task.Delay(20);
                    }
                }
                if (saved) {
                    stkbusy.IsVisible = false;
                    stkmain.Opacity = 1;
                    // After a successful insert the form is cleared, but the page stays open so
                    // another book can be entered.
                    await DisplayAlert("Books Market", "Your book has been sent successfully", "Ok"); Clr(); 
                }
                else { 
                    stkbusy.IsVisible = false;
                    stkmain.Opacity = 1;
                    await DisplayAlert("Books Market", "Cannot add book at this time , try again later", "Ok"); 
                }
            }
            else {
                //if user is not logg in then navigate to login page
                await Navigation.PushAsync(new LoginPage2());
            }
        }


        /// <summary>
        /// Resets every field to the values IsValid treats as unset: "0" for the classification,
        /// type, grade and subject ids, and empty text elsewhere.
        /// </summary>
        private void Clr()
        {
            txtbarcode.Text = "";
            txtdescription.Text = "";
            txtedition.Text = "";
            txtprice.Text = "";
            txtpublisher.Text = "";
            txttitle.Text = "";

            lblmainclassID.Text = "0";
            lblclassID.Text = "0";
            lblschooltype.Text = "";
            lblgradeid.Text = "0";
            lblsubjectid.Text = "0";
            lblstatusid.Text = "";
            lblbbokid.Text = "";
            // The grade and subject section is hidden again until a classification needs it.
            stkgradesubject.IsVisible = false;
            lblbookMainclassification.Text = "Book Classification";
            lblbookclassification.Text = "Book Type";
            lblgrade.Text = "";
            lblsubeject.Text = "";
            autoComplete.Text = "";

            // The "new" status is preselected, matching the default status of a fresh form.
            radnew.IsChecked = true;
            radused.IsChecked = false;
            radusedasnew.IsChecked = false;

            img1.Source = null;
            img1.IsVisible = false;
            img1.IsVisible = false;
            btndel1.IsVisible = false;
            // Removing the slot's picked file from `files` keeps the next save from uploading it
            // again.
            files.Remove(f1);

            img2.Source = null;
            img2.IsVisible = false;
            img2.IsVisible = false;
            btndel2.IsVisible = false;
            files.Remove(f2);

            img3.Source = null;
            img3.IsVisible = false;
            img3.IsVisible = false;
            btndel3.IsVisible = false;
            files.Remove(f3);

            img4.Source = null;
            img4.IsVisible = false;
            img4.IsVisible = false;
            btndel4.IsVisible = false;
            files.Remove(f4);

            img5.Source = null;
            img5.IsVisible = false;
            img5.IsVisible = false;
            btndel5.IsVisible = false;
            files.Remove(f5);
        }


        /// <summary>
        /// Checks the fields in a fixed order, and the first failure sets the single message shown.
        /// The order is title, classification, type, then grade and subject, then price.
        /// </summary>
        private bool IsValid()
        {
            string msg = string.Empty;
            bool isValid = true;

            if (string.IsNullOrWhiteSpace(txttitle.Text))
            {
                msg = "Enter book title";
                isValid = false;
            }
            else if (lblmainclassID.Text == "0")
            {
                msg = "Enter book classification";
                isValid = false;
            }
            else if (lblclassID.Text == "0")
            {
                msg = "Enter book type";
                isValid = false;
            }
            else
            {
                // Grade and subject are required only when the main classification id is "1" and
                // the type id is "1" or "2". For example, main "1", type "2", grade "4" and
                // subject "0" give "Select subject", while type "3" skips both checks.
                if (lblmainclassID.Text == "1")
                {
                    if (lblclassID.Text == "1" || lblclassID.Text == "2")
                    {
                        if (lblgradeid.Text == "0")
                        {
                            msg = "Select grade";
                            isValid = false;
                        }
                        else if (lblsubjectid.Text == "0")
                        {
                            msg = "Select subject";
                            isValid = false;
                        }
                    }
                }
                // The price is checked only if every earlier check passed and the book is not
                // marked free. When the book is free, the toggle handler has already set the price
                // to "0.0".
                if (isValid && IsFree.IsToggled == false)
                {
                    if (string.IsNullOrWhiteSpace(txtprice.Text))
                    {
                        msg = "Enter book price";
                        isValid = false;
                    }
                }
            }
            // The alert is not awaited, so the result is returned while the dialog is still on
            // screen.
            if (!isValid)
                DisplayAlert("Books Market", msg, "oK");

            return isValid;
        }

        private void IsFree_Toggled(object sender, ToggledEventArgs e)
        {
            // Marking the book free fixes the price at "0.0" and locks the field.
            if (IsFree.IsToggled)
            {
                txtprice.Text = "0.0";
                txtprice.IsEnabled = false;
            }
            else
            {
                // Turning the toggle off empties the price, so the user has to type a new one.
                txtprice.IsEnabled = true;
                txtprice.Text = "";
            }
        }

        private void radstatus_CheckedChanged(object sender, Syncfusion.XForms.Buttons.CheckedChangedEventArgs e)
        {
            // The three checks run in order and the last match wins. A label "New as Used"
            // contains both "New" and "Used", so the id goes 1, then 2, then 3. A label containing
            // only "Used" ends at 2.
            if (e.CurrentItem.Text.Contains("New"))
            {
                lblstatusid.Text = "1";
            }

            if (e.CurrentItem.Text.Contains("Used"))
            {
                lblstatusid.Text = "2";
            }

            if (e.CurrentItem.Text.Contains("New as Used"))
            {
                lblstatusid.Text = "3";
            }
        }

        /// <summary>
        /// Fills the form from `book` and switches it into edit mode: the button reads "Update
        /// Book" and the delete controls appear. It does nothing when `book` is null.
        /// </summary>
        private void LoadBookdata() {

            if (book != null) {

                using (var prog = UserDialogs.Instance.Progress("Loading..",
                    null, null, true, null))
                {
                    lblbbokid.Text = book.ID.ToString();
                    txtbarcode.Text = book.SerialNo;
                    txttitle.Text = book.Title;
                    txtprice.Text = book.Price.ToString();
                    txtdescription.Text = book.Description;
                    txtpublisher.Text = book.Publisher;
                    txtedition.Text = book.Edition;
                    BtnSAVE.Text = "Update Book";
                    frmdelete.IsVisible = true;
                    btndelete.IsVisible = true;
                    autoComplete.Text = book.SchoolName;
                    // Only status ids 1 to 3 select a radio button. Any other value leaves the
                    // current selection as it is.
                    if (book.StatusID == 1) { radnew.IsChecked = true; }
                    if (book.StatusID == 2) { radused.IsChecked = true; }
                    if (book.StatusID == 3) { radusedasnew.IsChecked = true; }

                    lblmainclassID.Text = book.MainClassificationID.ToString();
                    lblbookMainclassification.Text = book.MainClassification;
                    lblclassID.Text = book.ClassificationID.ToString();
                    lblbookclassification.Text = book.Classification;
                    pnkBookClassification.IsEnabled = true;
                    //For -NA
                    if (book.GradeID == 0){
                        pnkgrade.IsVisible = false;
                        stkgradesubject.IsVisible = false;
                        autoComplete.IsVisible = false;
                        lblgradeid.Text = "0";
                    }
                    else{
                        pnkgrade.IsVisible = true;
                        stkgradesubject.IsVisible = true;
                        autoComplete.IsVisible = true;
                        lblgradeid.Text = book.GradeID.ToString();
                        lblgrade.Text = book.Grade;
                    }
                    //For -NA
                    if (book.SubjectsID == 0) {
                        pnksubject.IsVisible = false;
                        stkgradesubject.IsVisible = false;
                        lblsubjectid.Text = "0";
                    }
                    else {
                        pnksubject.IsVisible = true;
                        stkgradesubject.IsVisible = true;
                        lblsubjectid.Text = book.SubjectsID.ToString();
                        lblsubeject.Text = book.Subject;
                    }

                    // A price of 0 is shown as a free book, with the price field locked.
                    if (book.Price == 0) {
                        IsFree.IsToggled = true;
                        txtprice.Text = "0";
                        txtprice.IsEnabled = false;
                    }

                    // The original URL string is kept in this label so that updateBookToDb can
                    // merge it with new uploads. The count is the number of comma-separated parts,
                    // so "a,b,c" gives "3".
                    lblbookimagesurls.Text = book.BookImagesString;
                    if (!string.IsNullOrEmpty(book.BookImagesString))
                    {
                        lblbookimgsurlscount.Text = book.BookImagesString.Split(',').Length.ToString();
                    }

                    // Image slots are filled only for 1 to 5 images, and only when the string is
                    // not the placeholder. With 6 or more images, no branch matches and no slot is
                    // shown.
                    if (book.BookImages.Length > 0 && lblbookimagesurls.Text != AppConstants.DefaultImage) {
                        int len = book.BookImages.Length;

                        if (len == 1) {
                            img1.IsVisible = true;
                            img1.Source = new UriImageSource() { Uri = new Uri(book.BookImages[0].ToString()) };
                            img1.Aspect = Aspect.AspectFit;
                            // The slot's label keeps the URL of the image shown in that slot.
                            lblimg1.Text = book.BookImages[0];
                            btndel1.IsVisible = true;
                        }
                        if (len == 2)
                        {
                            img1.IsVisible = true;
                            img1.Source = new UriImageSource() { Uri = new Uri(book.BookImages[0].ToString()) };
                            img1.Aspect = Aspect.AspectFit;
                            lblimg1.Text = book.BookImages[0];
                            btndel1.IsVisible = true;

                            img2.IsVisible = true;
                            img2.Source = new UriImageSource() { Uri = new Uri(book.BookImages[1].ToString()) };
                            img2.Aspect = Aspect.AspectFit;
                            lblimg2.Text = book.BookImages[1];
                            btndel2.IsVisible = true;
                        }
                        if (len == 3)
                        {
                            img1.IsVisible = true;
                            img1.Source = new UriImageSource() { Uri = new Uri(book.BookImages[0].ToString()) };
                            img1.Aspect = Aspect.AspectFit;
                            lblimg1.Text = book.BookImages[0];
                            btndel1.IsVisible = true;

                            img2.IsVisible = true;
                            img2.Source = new UriImageSource() { Uri = new Uri(book.BookImages[1].ToString()) };
                            img2.Aspect = Aspect.AspectFit;
                            lblimg2.Text = book.BookImages[1];
                            btndel2.IsVisible = true;

                            img3.IsVisible = true;
                            img3.Source = new UriImageSource() { Uri = new Uri(book.BookImages[2].ToString()) };
                            img3.Aspect = Aspect.AspectFit;
                            lblimg3.Text = book.BookImages[2];
                            btndel3.IsVisible = true;
                        }
                        if (len == 4)
                        {
                            img1.IsVisible = true;
                            img1.Source = new UriImageSource() { Uri = new Uri(book.BookImages[0].ToString()) };
                            img1.Aspect = Aspect.AspectFit;
                            lblimg1.Text = book.BookImages[0];
                            btndel1.IsVisible = true;

                            img2.IsVisible = true;
                            img2.Source = new UriImageSource() { Uri = new Uri(book.BookImages[1].ToString()) };
                            img2.Aspect = Aspect.AspectFit;
                            lblimg2.Text = book.BookImages[1];
                            btndel2.IsVisible = true;

                            img3.IsVisible = true;
                            img3.Source = new UriImageSource() { Uri = new Uri(book.BookImages[2].ToString()) };
                            img3.Aspect = Aspect.AspectFit;
                            lblimg3.Text = book.BookImages[2];
                            btndel3.IsVisible = true;

                            img4.IsVisible = true;
                            img4.Source = new UriImageSource() { Uri = new Uri(book.BookImages[3].ToString()) };
                            img4.Aspect = Aspect.AspectFit;
                            lblimg4.Text = book.BookImages[3];
                            btndel4.IsVisible = true;
                        }
                        if (len == 5)
                        {
                            img1.IsVisible = true;
                            img1.Source = new UriImageSource() { Uri = new Uri(book.BookImages[0].ToString()) };
                            img1.Aspect = Aspect.AspectFit;
                            lblimg1.Text = book.BookImages[0];
                            btndel1.IsVisible = true;

                            img2.IsVisible = true;
                            img2.Source = new UriImageSource() { Uri = new Uri(book.BookImages[1].ToString()) };
                            img2.Aspect = Aspect.AspectFit;
                            lblimg2.Text = book.BookImages[1];
                            btndel2.IsVisible = true;

                            img3.IsVisible = true;
                            img3.Source = new UriImageSource() { Uri = new Uri(book.BookImages[2].ToString()) };
                            img3.Aspect = Aspect.AspectFit;
                            lblimg3.Text = book.BookImages[2];
                            btndel3.IsVisible = true;

                            img4.IsVisible = true;
                            img4.Source = new UriImageSource() { Uri = new Uri(book.BookImages[3].ToString()) };
                            img4.Aspect = Aspect.AspectFit;
                            lblimg4.Text = book.BookImages[3];
                            btndel4.IsVisible = true;

                            img5.IsVisible = true;
                            img5.Source = new UriImageSource() { Uri = new Uri(book.BookImages[4].ToString()) };
                            img5.Aspect = Aspect.AspectFit;
                            lblimg5.Text = book.BookImages[4];
                            btndel5.IsVisible = true;
                        }
                    }

                    // This loop has no delay, so it only sets the percentage before the dialog is
                    // disposed.
                    for (int i = 0; i < 100; i++)
                    {
                        prog.PercentComplete = i;
                    }
                }
            }
        }

        private async void autoComplete_ValueChanged(object sender, Syncfusion.SfAutoComplete.XForms.ValueChangedEventArgs e)
        {
            // Schools are looked up only once the text is longer than three characters. "abcd"
            // triggers a lookup; "abc" does not. LoadSchools is called without being awaited.
            if ((e.Value).Length>3)
            {
                LoadSchools(e.Value);
            }
        }
        /// <summary>
        /// If this book is updated then delete button will be visible on Add book page
        /// By the delete button , we can delete the book from the result
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btndelete_Tapped(object sender, EventArgs e)
        {
            // The result is true only when the user picks "Ok".
            bool result = await this.DisplayAlert("Books Market", "The book will be deleted , are you sure ?", "Ok", "Cancel");
            if (result)
            {
                Bookbll bb=new Bookbll();
                // The user id and the book id are passed as strings. The book id comes from
                // lblbbokid, which LoadBookdata fills.
                if (await bb.DeleteBook(Preferences.Get("UserID", 0).ToString(), lblbbokid.Text))
                {
                    // As on update, listeners of CallbackEvent are notified after the alert is
                    // dismissed, and then the page is popped.
                    await DisplayAlert("Books Market", "Your book has been deleted successfully", "Ok");
                    //Here I am showing the Alert
                    CallbackEvent(this, EventArgs.Empty);
                    //Here I am calling EventHandler  CallbackEvent, means i m invoking the event
                    await Navigation.PopAsync();
                }
                else
                {
                    await DisplayAlert("Books Market", "Cannot delete book at this time , try again later", "Ok");
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        private void txtbarcode_Unfocused(object sender, FocusEventArgs e)
        {
            // Leaving the barcode field starts an ISBN lookup. The lookup is not awaited.
            loadisbn();

        }

        private async void loadisbn()
        {
            // The lookup runs only with a non-empty barcode and a connection. The barcode is
            // trimmed before it is sent.
            if (!string.IsNullOrEmpty(txtbarcode.Text) && IsConnected())
            {
                Bookbll bs = new Bookbll();
                BookISBN bi = await bs.GetBookByISBN(txtbarcode.Text.Trim());
                // A null answer leaves the fields untouched. A match overwrites the title, edition
                // and publisher, even if the user typed them already.
                if (bi != null)
                {
                    txttitle.Text = bi.title;
                    txtedition.Text = bi.edition;
                    txtpublisher.Text = bi.publisher;
                }
            }
        }
        #endregion
    }
}
