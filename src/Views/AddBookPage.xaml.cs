/*
 * A Xamarin.Forms page for creating or editing a book listing. A barcode scan fills the serial
 * number, and camera or gallery photos are added to an observable collection whose change handler
 * places each new photo in the first hidden of five image slots. Modal picker pages call back into
 * the Set methods to fill the classification, grade and subject labels, which hold both display
 * text and numeric IDs as strings. Saving parses those labels and the input fields into a Book,
 * then inserts or updates it depending on which constructor built the page.
 */
using BookStore.Bll;
using BookStore.Model;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;

namespace BookStore.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddBookPage : BasePage
    {
        
        /// <summary>
        /// A new empty collection replaces this one on every non-empty search, but the fetched
        /// school names go straight to autoComplete, not into this collection.
        /// </summary>
        public ObservableCollection<Schools> SchoolCollection { get; set; }

        Book book;
        /// <summary>
        /// Set to true only by the constructor that receives a Book. It decides whether saving
        /// inserts or updates, and how the delete handlers treat an image.
        /// </summary>
        bool EditMode;
        List<string> l = new List<string>();
        /// <summary>
        /// Each holds the media file that Files_CollectionChanged put into the matching image slot,
        /// so the slot's delete handler can find and remove it from files.
        /// </summary>
        Plugin.Media.Abstractions.MediaFile f1, f2, f3, f4, f5;
        IEnumerable<Schools> schoollist;
        /// <summary>
        /// The change handler is attached only after LoadBookdata returns, so only files added
        /// afterwards are routed into image slots.
        /// </summary>
        public AddBookPage(Book b)
        {
            InitializeComponent();

            book = b;
            EditMode = true;
            
            LoadBookdata();

            files.CollectionChanged += Files_CollectionChanged;


        }
        /// <summary>
        /// EditMode keeps its default of false here, so BtnSAVE_Clicked takes the insert path.
        /// </summary>
        public AddBookPage()
        {
            InitializeComponent();


            LoadSchools(null);

            files.CollectionChanged += Files_CollectionChanged;



        }
        /// <summary>
        /// The same name list is assigned to both DataSource and AutoCompleteSource of
        /// autoComplete. The busy indicator is hidden on success and in the catch block, and the
        /// exception itself is discarded.
        /// </summary>
        async void LoadSchools(string srch)
        {
            if (IsConnected())
            {

                

                // A null or empty search term skips the lookup entirely and leaves the
                // autocomplete sources as they were.
                if (!string.IsNullOrEmpty(srch))
                {
                    try
                    {
                        busyindicator.IsVisible = true;

                        SchoolCollection = new ObservableCollection<Schools>();

                        LookUpsBll lk = new LookUpsBll();

                        List<string> schoolNames= await lk.GetSchools(1, 10, srch);

                        autoComplete.DataSource = schoolNames;
                        autoComplete.AutoCompleteSource = schoolNames;


                        busyindicator.IsVisible = false;
                    }
                    catch (Exception ex)
                    {
                        busyindicator.IsVisible = false;
                        
                    }
                }
            }


        }

        /// <summary>
        /// Pushes the scanner page on the UI thread, waits a second, then subscribes to scan
        /// results. Exceptions thrown later inside the BeginInvokeOnMainThread callbacks run on the
        /// UI thread and do not reach this catch block.
        /// </summary>
        async void BtnBarcode_Clicked(object sender, EventArgs e)
        {
            try
            {
                ZXingScannerPage scanPage = new ZXingScannerPage();


                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PushAsync(scanPage);

                });


                await Task.Delay(1000);

                // The result handler fires off the UI thread, so popping the page and touching
                // txtbarcode are dispatched back to the main thread.
                scanPage.OnScanResult += (result) =>
               {
               // Scanning stops at the first code, so one scan pops one page.
               scanPage.IsScanning = false;
               Device.BeginInvokeOnMainThread(async () =>
               {
                   await Task.Delay(1000);
                   
                   await Navigation.PopAsync();
                   
                   // The scanned text is written before loadisbn runs, so loadisbn sees the new
                   // barcode in txtbarcode.
                   txtbarcode.Text = result.Text;
                   loadisbn();

               });
               };
            }
            catch (Exception ex)
            {
                await DisplayAlert("Books Market", ex.Message, "ok");
            }


        }

        /// <summary>
        /// Takes a photo only while a slot is free. Adding it to files raises CollectionChanged,
        /// and that handler, not this method, displays the photo.
        /// </summary>
        async void btnimage_Tapped(object sender, EventArgs e)
        {
            if (chkCount())
            {


                try
                {
                    await CrossMedia.Current.Initialize();


                    if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                    {
                        await DisplayAlert("No Camera", ":( No camera avaialble.", "OK");
                        return;
                    }

                    // TakePhotoAsync returns null when the user cancels the camera, which the next
                    // check treats as a silent no-op.
                    var media = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                    {
                        PhotoSize = PhotoSize.Medium,
                        Directory = "Sample",
                        Name = "book.jpg"
                    });

                    if (media == null)
                        return;


                    files.Add(media);


                }
                catch (Exception ex)
                {

                    await DisplayAlert("Books Market", "Error occured, please try again later..", "Ok");


                }

            }
            else
            {
                await DisplayAlert("Books Market", "Maximum five images allowed", "ok");
            }

        }
        /// <summary>
        /// Returns false only when all five image controls are visible. Any hidden slot means there
        /// is room; for example, slots 1–3 visible and 4–5 hidden gives true.
        /// </summary>
        bool chkCount()
        {

            if (img1.IsVisible == true && img2.IsVisible == true && img3.IsVisible == true && img4.IsVisible == true && img5.IsVisible == true)
            {
                return false;

            }
            return true;

        }

        /// <summary>
        /// Holds the media picked or taken on this page. Adds show a photo through
        /// Files_CollectionChanged, and removals are made by the delete handlers.
        /// </summary>
        ObservableCollection<Plugin.Media.Abstractions.MediaFile> files = new ObservableCollection<Plugin.Media.Abstractions.MediaFile>();


        /// <summary>
        /// Fills slots strictly in order 1 to 5, choosing the first hidden one. With slots 1 and 3
        /// visible and slot 2 hidden, a new photo lands in slot 2, because a deleted slot is reused
        /// before later ones.
        /// </summary>
        private void Files_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            // Remove events carry null NewItems, so only additions get past this check.
            if (e.NewItems != null)
            {

                if (e.NewItems.Count == 0)
                {

                    return;
                }

                // Only the first new item is used, which matches files.Add adding one item per
                // event.
                Plugin.Media.Abstractions.MediaFile f = e.NewItems[0] as Plugin.Media.Abstractions.MediaFile;



                if (!(img1.IsVisible))
                {
                    img1.Source = ImageSource.FromFile(f.Path);
                    f1 = f;
                    // The "file" label text marks the slot as holding a local file rather than a
                    // stored image URL.
                    lblimg1.Text = "file";
                    img1.IsVisible = true;
                    btndel1.IsVisible = true;

                    return;

                }
                if (!(img2.IsVisible))
                {
                    img2.Source = ImageSource.FromFile(f.Path);
                    f2 = f;
                    lblimg2.Text = "file";
                    img2.IsVisible = true;
                    btndel2.IsVisible = true;


                    return;

                }
                if (!(img3.IsVisible))
                {
                    img3.Source = ImageSource.FromFile(f.Path);
                    img3.IsVisible = true;
                    f3 = f;
                    lblimg3.Text = "file";
                    btndel3.IsVisible = true;



                    return;

                }
                if (!(img4.IsVisible))
                {
                    img4.Source = ImageSource.FromFile(f.Path);
                    f4 = f;
                    lblimg4.Text = "file";
                    img4.IsVisible = true;
                    btndel4.IsVisible = true;


                    return;

                }
                // No return follows this branch because it is the last slot. If slot 5 is already
                // visible too, the file stays in files without being shown.
                if (!(img5.IsVisible))
                {
                    img5.Source = ImageSource.FromFile(f.Path);
                    f5 = f;
                    lblimg5.Text = "file";
                    img5.IsVisible = true;
                    btndel5.IsVisible = true;

                }



            }

        }

        /// <summary>
        /// Hides slot 1 first, then removes its image from whichever store it came from. Outside
        /// edit mode every shown image came from files.
        /// </summary>
        void btndel1_Tapped(object sender, EventArgs e)
        {


            img1.Source = null;

            img1.IsVisible = false;
            img1.IsVisible = false;
            btndel1.IsVisible = false;

            if (EditMode)
            {


                // A session photo is found in files by reference through f1, which is how this
                // branch tells it apart from an image loaded with the book.
                if (files.IndexOf(f1) >= 0)
                {


                    files.Remove(f1);



                }
                else
                {

                    // This image is not in files, so it came from the stored listing rather than
                    // from this session. Only the entry equal to its last path segment is removed
                    // from the URL list text.
                    var f = lblimg1.Text.Split('/').Last();



                    // Every entry equal to the segment is dropped, so duplicates go together. For
                    // example, a label "a/b/x.jpg" with the URL list "x.jpg,y.jpg" leaves "y.jpg".
                    lblbookimagesurls.Text = string.Join(",", lblbookimagesurls.Text.Split(',').Where(u => u != f));

                }



            }
            else
            {
                // Removing a file that is not in the collection just returns false, so this is
                // harmless when f1 is stale or null.
                files.Remove(f1);
            }



        }
        /// <summary>
        /// Same steps as btndel1_Tapped, applied to slot 2, f2 and lblimg2.
        /// </summary>
        void btndel2_Tapped(object sender, EventArgs e)
        {


            img2.Source = null;

            img2.IsVisible = false;
            img2.IsVisible = false;
            btndel2.IsVisible = false;

            if (EditMode)
            {


                if (files.IndexOf(f2) >= 0)
                {


                    files.Remove(f2);



                }
                else
                {
                    var f = lblimg2.Text.Split('/').Last();



                    lblbookimagesurls.Text = string.Join(",", lblbookimagesurls.Text.Split(',').Where(u => u != f));

                }



            }
            else
            {
                files.Remove(f2);
            }



        }
        /// <summary>
        /// Same steps as btndel1_Tapped, applied to slot 3, f3 and lblimg3.
        /// </summary>
        void btndel3_Tapped(object sender, EventArgs e)
        {


            img3.Source = null;

            img3.IsVisible = false;
            img3.IsVisible = false;
            btndel3.IsVisible = false;

            if (EditMode)
            {


                if (files.IndexOf(f3) >= 0)
                {


                    files.Remove(f3);



                }
                else
                {
                    var f = lblimg3.Text.Split('/').Last();



                    lblbookimagesurls.Text = string.Join(",", lblbookimagesurls.Text.Split(',').Where(u => u != f));

                }



            }
            else
            {
                files.Remove(f3);
            }



        }
        /// <summary>
        /// Same steps as btndel1_Tapped, applied to slot 4, f4 and lblimg4.
        /// </summary>
        void btndel4_Tapped(object sender, EventArgs e)
        {


            img4.Source = null;

            img4.IsVisible = false;
            img4.IsVisible = false;
            btndel4.IsVisible = false;

            if (EditMode)
            {


                if (files.IndexOf(f4) >= 0)
                {


                    files.Remove(f4);



                }
                else
                {
                    var f = lblimg4.Text.Split('/').Last();



                    lblbookimagesurls.Text = string.Join(",", lblbookimagesurls.Text.Split(',').Where(u => u != f));

                }



            }
            else
            {
                files.Remove(f4);
            }



        }
        /// <summary>
        /// Same steps as btndel1_Tapped, applied to slot 5, f5 and lblimg5.
        /// </summary>
        void btndel5_Tapped(object sender, EventArgs e)
        {


            img5.Source = null;

            img5.IsVisible = false;
            img5.IsVisible = false;
            btndel5.IsVisible = false;

            if (EditMode)
            {


                if (files.IndexOf(f5) >= 0)
                {


                    files.Remove(f5);



                }
                else
                {
                    var f = lblimg5.Text.Split('/').Last();



                    lblbookimagesurls.Text = string.Join(",", lblbookimagesurls.Text.Split(',').Where(u => u != f));

                }



            }
            else
            {
                files.Remove(f5);
            }



        }



        /// <summary>
        /// Gallery counterpart of btnimage_Tapped. Initialize is awaited before the try block, so
        /// an exception from it is not caught here.
        /// </summary>
        async void btnpic_Tapped(object sender, EventArgs e)
        {


            if (chkCount())
            {
                await CrossMedia.Current.Initialize();

                try
                {


                    if (!CrossMedia.Current.IsPickPhotoSupported)
                    {
                        await DisplayAlert("No Camera", ":( No camera avaialble.", "OK");
                        return;
                    }

                    // PickPhotoAsync returns null when the user backs out of the picker.
                    var media = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions()
                    {
                        PhotoSize = PhotoSize.Small,
                        SaveMetaData = true
                    });

                    if (media == null)
                        return;


                    files.Add(media);


                }
                catch (Exception ex)
                {

                    await DisplayAlert("Books Market", ex.Message, "ok");
                }
            }
            else
            {
                await DisplayAlert("Books Market", "Maximum five images allowed", "ok");
            }







        }
        /// <summary>
        /// The modal page receives this page and reports the choice back through
        /// SetMainClassification.
        /// </summary>
        async void ShowBookClassClick(object sender, EventArgs e)
        {


            if (IsConnected())
            {


                await Navigation.PushModalAsync(new ModalPages.MainBookClassPage(this), true);
            }
            else
            {
                await DisplayAlert("Books Market", "No internet connection", "Ok");
            }



        }
        /// <summary>
        /// Choosing a main classification resets the sub-classification to ID "0" with its
        /// placeholder text, which forces a new type choice. An empty name restores only the
        /// placeholder and leaves lblmainclassID unchanged.
        /// </summary>
        public void SetMainClassification(string s, int id)
        {

            if (!string.IsNullOrEmpty(s))
            {
                lblbookMainclassification.Text = s;
                lblmainclassID.Text = id.ToString();

                lblclassID.Text = "0";

                lblbookclassification.Text = "Book Type";

                pnkBookClassification.IsEnabled = true;
                lblbookclassification.IsEnabled = true;

            }
            else
            {
                lblbookMainclassification.Text = "Book Classification";
            }

            chkGradeSubject();
        }

        async void ShowBookClass2Click(object sender, EventArgs e)
        {
            if (IsConnected())
            {

                // Requires lblmainclassID to hold an integer text, as written by
                // SetMainClassification; otherwise int.Parse throws before the page opens.
                var v = int.Parse(lblmainclassID.Text);

                await Navigation.PushModalAsync(new ModalPages.BookClassPage(this, v), true);
            }
            else
            {
                await DisplayAlert("Books Market", "No internet connection", "Ok");
            }
        }

        /// <summary>
        /// An empty name resets only the label text, keeps lblclassID, and skips re-checking the
        /// grade and subject panel.
        /// </summary>
        public void SetClassification(string s, int id)
        {

            if (!string.IsNullOrEmpty(s))
            {
                lblbookclassification.Text = s;
                lblclassID.Text = id.ToString();

                chkGradeSubject();
            }
            else
            {
                lblbookclassification.Text = "Book Type";
            }



        }


        /// <summary>
        /// The grade and subject panel is visible only when the main class ID is "1" and the class
        /// ID is "1" to "4". For example, main "1" with class "3" shows it, and main "2" hides it.
        /// Showing it resets both prompts, but lblgradeid and lblsubjectid keep any earlier IDs.
        /// </summary>
        void chkGradeSubject()
        {

            if (lblmainclassID.Text == "1")
            {



                if (lblclassID.Text == "1" || lblclassID.Text == "2" || lblclassID.Text == "3" || lblclassID.Text == "4")
                {

                    stkgradesubject.IsVisible = true;




                    if (lblclassID.Text == "1" || lblclassID.Text == "2" || lblclassID.Text == "3" || lblclassID.Text == "4")
                    {

                        stkgradesubject.FlowDirection = FlowDirection.LeftToRight;

                        lblgrade.Text = "select grade";
                        lblsubeject.Text = "select subject";

                    }

                }
                else
                {
                    stkgradesubject.IsVisible = false;
                }


            }
            else
            {
                stkgradesubject.IsVisible = false;
            }


        }

        /// <summary>
        /// Only class ID "1" counts as school. GradesPage reports back through SetGrades.
        /// </summary>
        async void ShowGradesClick(object sender, EventArgs e)
        {
            var isSchool = false;

            if (lblclassID.Text == "1")
            {
                isSchool = true;
            }
            else
            {
                isSchool = false;
            }

            if (IsConnected())
            {
                await Navigation.PushModalAsync(new ModalPages.GradesPage(this, isSchool), true);
            }
            else
            {
                await DisplayAlert("Books Market", "No internet connection", "Ok");
            }



        }
        /// <summary>
        /// An empty name leaves both the grade text and the grade ID unchanged.
        /// </summary>
        public void SetGrades(string s, int id)
        {

            if (!string.IsNullOrEmpty(s))
            {
                lblgrade.Text = s;

                lblgradeid.Text = id.ToString();
            }
        }
        /// <summary>
        /// Uses the same school test as ShowGradesClick. SubjectPage reports back through
        /// SetSubjects.
        /// </summary>
        async void ShowSubjectsClick(object sender, EventArgs e)
        {
            var isSchool = false;
            if (lblclassID.Text == "1")
            {
                isSchool = true;
            }
            else
            {
                isSchool = false;
            }

            if (IsConnected())
            {
                await Navigation.PushModalAsync(new ModalPages.SubjectPage(this, isSchool), true);
            }
            else
            {
                await DisplayAlert("Books Market", "No internet connection", "Ok");
            }
        }
        /// <summary>
        /// An empty name leaves both the subject text and the subject ID unchanged.
        /// </summary>
        public void SetSubjects(string s, int id)
        {

            if (!string.IsNullOrEmpty(s))
            {
                lblsubeject.Text = s;

                lblsubjectid.Text = id.ToString();
            }
        }





        /// <summary>
        /// Saves only after IsValid passes and the user confirms. The book is then built entirely
        /// from control state, so every ID label must hold integer text or int.Parse throws.
        /// </summary>
        async void BtnSAVE_Clicked(object sender, EventArgs e)
        {


            Boolean confirmed = false;

            if (IsValid())
            {



                if (!EditMode)
                {

                    confirmed = await DisplayAlert("Books Market", "The book will be send , are you sure ?", "Ok", "Cancel");
                }
                else
                {
                    confirmed = await DisplayAlert("Books Market", "The book will be updated , are you sure ?", "Ok", "Cancel");
                }




                if (confirmed)
                {


                    Model.Book bk = new Model.Book();

                    bk.Title = txttitle.Text;
                    bk.SerialNo = txtbarcode.Text;

                    bk.MainClassificationID = int.Parse(lblmainclassID.Text);

                    bk.ClassificationID = int.Parse(lblclassID.Text);

                    bk.GradeID = int.Parse(lblgradeid.Text);

                    bk.SubjectsID = int.Parse(lblsubjectid.Text);

                    // The radio buttons are checked in the order new, used, used-as-new, so if
                    // more than one reports checked the last one wins; the IDs are 1, 2 and 3.
                    if (radnew.IsChecked == true)
                    {
                        bk.StatusID = 1;
                    }

                    if (radused.IsChecked == true)
                    {
                        bk.StatusID = 2;
                    }

                    if (radusedasnew.IsChecked == true)
                    {
                        bk.StatusID = 3;
                    }




                    bk.Publisher = txtpublisher.Text;

                    bk.Edition = txtedition.Text;

                    // A free book is saved with price 0 and txtprice is ignored. Otherwise
                    // float.Parse reads txtprice using the current culture's number format.
                    if (IsFree.IsToggled == true)
                    {
                        bk.Price = 0;

                    }
                    else
                    {
                        bk.Price = float.Parse(txtprice.Text);
                    }





                    bk.Description = txtdescription.Text;




                    if (!EditMode)
                    {

                        SaveBookToDb(bk);
                    }
                    else
                    {
                        // Updating needs the book ID held as text in lblbbokid, parsed the same
                        // way as the other ID labels.
                        bk.ID = int.Parse(lblbbokid.Text);
                        updateBookToDb(bk);
                    }

                }



            }





        }


        public event EventHandler<object> CallbackEvent;










    }
}
