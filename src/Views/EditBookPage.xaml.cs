/*
 * Code-behind for a book edit form with five photo slots, a barcode field, classification pickers
 * and a save check. Photos from the camera or gallery are added to an observable list, and its
 * change event fills the first hidden image slot. The limit of five is read from slot visibility,
 * not from the list size. Selected IDs are kept as label text, where "0" means nothing chosen, and
 * IsValid reads those labels with the same main-class and class rule that chkGradeSubject uses to
 * show the grade and subject panel.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using BookStore.Contracts.Services.General;
using BookStore.Model;
using BookStore.Services;
using BookStore.Views.CustomView;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Mobile;

namespace BookStore.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditBookPage : BasePage
    {
        /// <summary>
        /// Adding a file here is what fills an image slot, through Files_CollectionChanged. Delete
        /// handlers hide a slot but leave the file in this list.
        /// </summary>
        ObservableCollection<MediaFile> files = new ObservableCollection<MediaFile>();
        public EditBookPage(Book b)
        {
            InitializeComponent();
             
            files.CollectionChanged += Files_CollectionChanged;
           
        }
        async void BtnBarcode_Clicked(object sender, EventArgs e)
        {

            ZXing.Mobile.MobileBarcodeScanner scanner = new ZXing.Mobile.MobileBarcodeScanner();
            // Only a non-null scan result changes the barcode text; otherwise the field keeps its
            // old value.
            var result = await scanner.Scan();
            if(result != null)
            {
                txtbarcode.Text = result.Text;
    }
        }

        async void btnimage_Tapped(object sender, EventArgs e)
        {
            // chkCount is checked before any camera work, so a full set of slots shows the limit
            // message without opening the camera.
            if (chkCount())
            {
                await CrossMedia.Current.Initialize();

                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("No Camera", ":( No camera avaialble.", "OK");
                    return;
                }
                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    PhotoSize = PhotoSize.Medium,
                    Directory = "Sample",
                    Name = "test.jpg"
                });

                if (file == null)
                    return;


                // The saved photo's path is shown to the user before the photo is added to the
                // list and placed in a slot.
                await DisplayAlert("File Location", file.Path, "OK");

                files.Add(file);
            }
            else
            {
                DependencyService.Get<IMessage>().LongTime("أقصى عدد  مسموح 5 صور");
            }
        }

        /// <summary>
        /// Returns true while at least one of the five image slots is hidden. Example: slots 1–4
        /// visible and 5 hidden gives true, and all five visible gives false.
        /// </summary>
        private bool chkCount()
        {
            if (!(img1.IsVisible == true && img2.IsVisible == true && img3.IsVisible == true && img4.IsVisible == true && img5.IsVisible == true))
                return true;
            return false;
        }
        /// <summary>
        /// Places the first new item into the first hidden slot, checked in order 1 to 5, and shows
        /// its delete button. If slot 2 was deleted while slots 1 and 3 are visible, the next photo
        /// goes into slot 2. If all five are visible, nothing is shown.
        /// </summary>
        private void Files_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems.Count == 0)
                return;


            var newFile = e.NewItems[0] as MediaFile;
            if (!img1.IsVisible)
            {
                img1.Source = ImageSource.FromFile(newFile.Path);
                img1.IsVisible = true;
                btndel1.IsVisible = true;
            }
            else if (!img2.IsVisible)
            {
                img2.Source = ImageSource.FromFile(newFile.Path);
                img2.IsVisible = true;
                btndel2.IsVisible = true;
            }
            else if (!img3.IsVisible)
            {
                img3.Source = ImageSource.FromFile(newFile.Path);
                img3.IsVisible = true;
                btndel3.IsVisible = true;

            }
            else if (!img4.IsVisible)
            {
                img4.Source = ImageSource.FromFile(newFile.Path);
                img4.IsVisible = true;
                btndel4.IsVisible = true;

            }
            else if (!img5.IsVisible)
            {
                img5.Source = ImageSource.FromFile(newFile.Path);
                img5.IsVisible = true;
                btndel5.IsVisible = true;

            }
        }

        /// <summary>
        /// Frees slot 1 by clearing its source and hiding it and its delete button. chkCount then
        /// treats the slot as free, and Files_CollectionChanged can fill it again.
        /// </summary>
        void btndel1_Tapped(object sender, EventArgs e)
        {
            img1.Source = null;
            img1.IsVisible = false;
            img1.IsVisible = false;
            btndel1.IsVisible = false;
        }
        void btndel2_Tapped(object sender, EventArgs e)
        {
            img2.Source = null;
            img2.IsVisible = false;
            img2.IsVisible = false;
            btndel2.IsVisible = false;
        }
        void btndel3_Tapped(object sender, EventArgs e)
        {
            img3.Source = null;
            img3.IsVisible = false;
            img3.IsVisible = false;
            btndel3.IsVisible = false;
        }
        void btndel4_Tapped(object sender, EventArgs e)
        {
            img4.Source = null;
            img4.IsVisible = false;
            img4.IsVisible = false;
            btndel4.IsVisible = false;
        }

        void btndel5_Tapped(object sender, EventArgs e)
        {
            img5.Source = null;
            img5.IsVisible = false;
            img5.IsVisible = false;
            btndel5.IsVisible = false;
        }

        async void btnpic_Tapped(object sender, EventArgs e)
        {
            if (chkCount())
            {
                await CrossMedia.Current.Initialize();

                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await DisplayAlert("No Camera", ":( No camera avaialble.", "OK");
                    return;
                }

                // Gallery picks ask for full size with metadata, while camera shots use medium
                // size.
                var file = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions()
                {
                    PhotoSize = PhotoSize.Full,
                    SaveMetaData = true
                });


                if (file == null)
                    return;

                files.Add(file);
            }
            else
            {
                DependencyService.Get<IMessage>().LongTime("أقصى عدد  مسموح 5 صور");
            }
        }


        async void ShowBookClassClick(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// A non-empty main classification resets the sub-classification ID to "0" and its label to
        /// the prompt, so IsValid asks for a new type before saving. With an empty string, only the
        /// label text is reset; the stored IDs stay as they were. chkGradeSubject runs in both
        /// cases.
        /// </summary>
        public void SetMainClassification(string s, int id)
        {
            if (!String.IsNullOrEmpty(s))
            {
                lblbookMainclassification.Text = s;
                lblmainclassID.Text = id.ToString();


                lblclassID.Text = "0";
                lblbookclassification.Text = "نوع الكتاب";
                pnkBookClassification.IsEnabled = true;
                lblbookclassification.IsEnabled = true;
            }
            else
            {
                lblbookMainclassification.Text = "تصنبف الكتاب";
            }

            chkGradeSubject();


        }

        async void ShowBookClass2Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Only a non-empty value updates the class ID and re-checks the grade/subject panel. An
        /// empty value only restores the prompt text.
        /// </summary>
        public void SetClassification(string s, int id)
        {
            if (!String.IsNullOrEmpty(s))
            {
                lblbookclassification.Text = s;

                lblclassID.Text = id.ToString();
                chkGradeSubject();
            }
            else
            {
                lblbookclassification.Text = "نوع الكتاب";
            }


        }

        /// <summary>
        /// The grade and subject panel is shown only when the main class ID is "1" and the class ID
        /// is "1" or "2". Class "1" sets left-to-right layout with English prompts, and class "2"
        /// sets right-to-left layout with Arabic prompts. Any other combination hides the panel.
        /// IsValid repeats this condition so that grade and subject are required only when the
        /// panel is shown.
        /// </summary>
        private void chkGradeSubject()
        {
            if (lblmainclassID.Text == "1")
            {
                if (lblclassID.Text == "1" || lblclassID.Text == "2")
                {
                    stkgradesubject.IsVisible = true;
                    if (lblclassID.Text == "1")
                    {
                        stkgradesubject.FlowDirection = FlowDirection.LeftToRight;
                        lblgrade.Text = "select grade";
                        lblsubeject.Text = "select subject";
                    }
                    if (lblclassID.Text == "2")
                    {
                        stkgradesubject.FlowDirection = FlowDirection.RightToLeft;
                        lblgrade.Text = "اختر الصف الدراسي";
                        lblsubeject.Text = "اختر المادة";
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
        async void ShowGradesClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// An empty name leaves the previous grade text and ID unchanged.
        /// </summary>
        public void SetGrades(string s, int id)
        {
            if (!String.IsNullOrEmpty(s))
            {
                lblgrade.Text = s;
                lblgradeid.Text = id.ToString();
            }


        }

        async void ShowSubjectsClick(object sender, EventArgs e)
        {
        }
        public void SetSubjects(string s, int id)
        {
            if (!String.IsNullOrEmpty(s))
            {
                lblsubeject.Text = s;
                lblsubjectid.Text = id.ToString();
            }

        }

        async void BtnSAVE_Clicked(object sender, EventArgs e)
        {
            // The confirm dialog appears only after validation passes, and the save message runs
            // only when the user picks the accept button.
            if (IsValid())
            {

                if (await DisplayAlert("حفظ", "سيتم عرض الكتاب على التطبيق", "موافق", "الغاء"))
                {

                    DependencyService.Get<IMessage>().LongTime("savee");
                }
            }
        }
        /// <summary>
        /// Returns at the first failed rule: title, then main class, then class, then grade and
        /// subject when the panel condition holds, then price. Only that rule's message is shown.
        /// Example: with a title and main class "1" but class "0", the class message is shown and
        /// grade is not checked.
        /// </summary>
        private bool IsValid()
        {
            String sMsg = string.Empty;
            Boolean isValid = true;
            if (String.IsNullOrWhiteSpace(txttitle.Text))
            {
                sMsg = "ادخل عنوان الكتاب";
                isValid = false;
            }
            else if (lblmainclassID.Text == "0")
            {
                sMsg = "اختر التصنيف";
                isValid = false;
            }
            else if (lblclassID.Text == "0")
            {
                sMsg = "اختر نوع الكتاب";
                isValid = false;
            }
            else
            {
                if (lblmainclassID.Text == "1" && (lblclassID.Text == "1" || lblclassID.Text == "2"))
                {
                    if (lblgradeid.Text == "0")
                    {
                        sMsg = "اختر الصف الدراسي";
                        isValid = false;
                    }
                    else if (lblsubjectid.Text == "0")
                    {
                        sMsg = "اختر المادة";
                        isValid = false;
                    }
                }
                // The isValid guard keeps a grade or subject message from being replaced by the
                // price message. The price is required only when the free switch is off.
                if (isValid && IsFree.IsToggled == false && String.IsNullOrWhiteSpace(txtprice.Text))
                {
                    sMsg = "ادخل السعر";
                    isValid = false;
                }
               
            }
            if (!isValid)
            {
                DependencyService.Get<IMessage>().LongTime(sMsg);
            }
            return isValid;
        }

        /// <summary>
        /// Turning the switch on fixes the price at "0.0" and locks the field. Turning it off
        /// clears the text, so a price must be typed again before saving.
        /// </summary>
        void IsFree_Toggled(object sender, ToggledEventArgs e)
        {
            if(IsFree.IsToggled)
            {
                txtprice.Text = "0.0";
                txtprice.IsEnabled = false;
            }
            else
            {
                txtprice.IsEnabled = true;
                txtprice.Text = "";
            }
        }

        /// <summary>
        /// The third phrase contains the words checked by the first two tests, so for that option
        /// all three tests match in turn. The final assignment leaves "3", which is why that test
        /// must stay last.
        /// </summary>
        void radstatus_CheckedChanged(object sender, Syncfusion.XForms.Buttons.CheckedChangedEventArgs e)
        {
            if(e.CurrentItem.Text.Contains("جديد"))
            {
                lblstatusid.Text = "1";
            }
            if(e.CurrentItem.Text.Contains("مستعمل"))
            {
                lblstatusid.Text = "2";
            }
            if (e.CurrentItem.Text.Contains("مستعمل مثل الجديد"))
            {
                lblstatusid.Text = "3";
            }
        }
    }
}
