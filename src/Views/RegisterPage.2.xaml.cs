/*
 * Builds a registration form in code, checks its fields and, when all of them pass, submits a
 * Customer and moves on to mobile verification. Each field has a hidden red error label, and that
 * label's IsVisible flag is the field's error state. CheckData sets these flags, and the tap
 * handler reads them to decide whether to submit. The chosen city comes back through SetCity,
 * which the modal city page calls; it stores the city id as text in a hidden label. The mobile
 * number is typed without its country code, and "966" is added when the Customer is built.
 */
using BookStore.Behaviors;
using BookStore.Constants;
using BookStore.DependencyServices;
using BookStore.Helpers;
using BookStore.Models;
using BookStore.Renderers;
using BookStore.Resources;
using BookStore.ViewModel;
using Polly;
using Acr.UserDialogs;
using Plugin.Settings.Abstractions;
using System;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : BasePage
    {
        BorderlessEntry txtemail;
        Label lblerremail;
        BorderlessEntry txtname;
        Label lblerrname;
        BorderlessEntry txtpass;
        Label lblerrpass;
        BorderlessEntry txtmobile;
        Label lblerrmobile;
        Frame framCity;
        StackLayout stkcity;
        Label lbcity;
        Label lblcityid;
        Label lblerrcity;
        CheckBox chk;
        Label lblerragrree;
        Frame frmlogin;

        /// <summary>
        /// ret is reset to 0 before each submit. It becomes 1 when a registration call returns 0 or
        /// -1, and any value other than 0 blocks navigation.
        /// </summary>
        int cityid, ret;
        /// <summary>
        /// InitializeComponent already sets Title and BindingContext. These assignments run after
        /// it, so they replace those values.
        /// </summary>
        public RegisterPage()
        {
            InitializeComponent();
            BindingContext = new RegisterViewModel();
            Title = PageTitles.Registeration;
        }

        /// <summary>
        /// Builds the whole view tree in code and keeps in fields the controls that the handlers
        /// read later. The layout is a vertical stack inside a ScrollView, with each input followed
        /// by its error label.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "itemTemplate", new DataTemplate(LoadItemTemplate) }
            };
            Title = "Registeration";
            BindingContext = new RegisterViewModel();

            var logo = new Image
            {
                Source = "logo.png",
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent,
                HeightRequest = 100,
                WidthRequest = 150
            };

            txtemail = new BorderlessEntry
            {
                Keyboard = Keyboard.Email,
                FontSize = 13,
                MaxLength = 150,
                HeightRequest = 19,
                WidthRequest = 320,
                Placeholder = "Email"
            };
            SetEntryResources(txtemail);
            var emailFrame = CreateEntryFrame("\uEC56", txtemail);
            lblerremail = CreateErrorLabel();

            txtname = new BorderlessEntry
            {
                Keyboard = Keyboard.Text,
                FontSize = 13,
                MaxLength = 30,
                HeightRequest = 19,
                WidthRequest = 320,
                Placeholder = "Your Name"
            };
            SetEntryResources(txtname);
            var nameFrame = CreateEntryFrame("\uECFC", txtname);
            lblerrname = CreateErrorLabel();

            txtpass = new BorderlessEntry
            {
                Keyboard = Keyboard.Text,
                FontSize = 13,
                MaxLength = 10,
                HeightRequest = 19,
                WidthRequest = 320,
                IsPassword = true,
                Placeholder = "Password"
            };
            SetEntryResources(txtpass);
            var passFrame = CreateEntryFrame("\uEF7A", txtpass);
            lblerrpass = CreateErrorLabel();

            var prefix = new Label
            {
                Text = "+966",
                VerticalOptions = LayoutOptions.Center,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            txtmobile = new BorderlessEntry
            {
                FontSize = 16,
                WidthRequest = 220,
                MaxLength = 9,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = Keyboard.Telephone,
                Placeholder = "Mobile No 5xxxxxxxx"
            };
            SetEntryResources(txtmobile);
            txtmobile.Behaviors.Add(new NumberValidationBehavior());
            var mobileFrame = new Frame
            {
                HeightRequest = 38,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Children = { prefix, txtmobile }
                }
            };
            mobileFrame.SetDynamicResource(VisualElement.StyleProperty, "TextFrameStyle");
            var mobileRow = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { mobileFrame }
            };
            lblerrmobile = CreateErrorLabel();

            lbcity = new Label
            {
                Margin = new Thickness(5),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Text = "City",
                IsEnabled = false,
                VerticalOptions = LayoutOptions.Center
            };
            lbcity.SetDynamicResource(Label.TextColorProperty, "WhiteDarkFontColor");
            var cityIcon = new Image
            {
                Margin = new Thickness(0, 0, 10, 0),
                Aspect = Aspect.AspectFit,
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 30,
                Source = CreateGlyph("\uEAC8", 30, "IconBgColor2")
            };
            stkcity = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                IsEnabled = true,
                Children = { lbcity, cityIcon }
            };
            var cityTap = new TapGestureRecognizer();
            cityTap.Tapped += City_Tapped;
            stkcity.GestureRecognizers.Add(cityTap);
            framCity = new Frame { Content = stkcity };
            framCity.SetDynamicResource(VisualElement.StyleProperty, "FrameStyle");

            lblcityid = new Label { Text = "", FontSize = 13, IsVisible = false };
            lblerrcity = CreateErrorLabel();

            chk = new CheckBox
            {
                Color = Color.Green,
                VerticalOptions = LayoutOptions.Center,
                IsChecked = false
            };
            var termsLabel = new Label
            {
                Text = "Terms of use",
                TextColor = Color.Blue,
                VerticalOptions = LayoutOptions.Center
            };
            var termsTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            termsTap.Tapped += TapGestureRecognizer_Tapped_1;
            termsLabel.GestureRecognizers.Add(termsTap);
            var agreeRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    chk,
                    new Label { Text = "Agree on", VerticalOptions = LayoutOptions.Center },
                    termsLabel
                }
            };
            lblerragrree = CreateErrorLabel();

            var registerLabel = new Label { Text = "Register" };
            registerLabel.SetDynamicResource(VisualElement.StyleProperty, "ButtonLabelStyle");
            registerLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextColor");
            var labelTap = new TapGestureRecognizer();
            labelTap.Tapped += TapGestureRecognizer_Tapped;
            registerLabel.GestureRecognizers.Add(labelTap);
            frmlogin = new Frame
            {
                Margin = new Thickness(0, 5, 0, 5),
                VerticalOptions = LayoutOptions.EndAndExpand,
                Content = registerLabel
            };
            frmlogin.SetDynamicResource(VisualElement.BackgroundColorProperty, "IconColor");
            frmlogin.SetDynamicResource(VisualElement.StyleProperty, "ButtonFrameStyle");
            var frameTap = new TapGestureRecognizer();
            frameTap.Tapped += TapGestureRecognizer_Tapped;
            frmlogin.GestureRecognizers.Add(frameTap);

            var layout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FlowDirection = FlowDirection.LeftToRight,
                Margin = new Thickness(40, 1, 30, 10),
                Spacing = 12,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    logo,
                    emailFrame,
                    lblerremail,
                    nameFrame,
                    lblerrname,
                    passFrame,
                    lblerrpass,
                    mobileRow,
                    lblerrmobile,
                    framCity,
                    lblcityid,
                    lblerrcity,
                    agreeRow,
                    lblerragrree,
                    frmlogin
                }
            };

            Content = new ScrollView { Content = layout };
        }

        Frame CreateEntryFrame(string glyph, BorderlessEntry entry)
        {
            var icon = new Image { Source = CreateGlyph(glyph, 20, "IconColor") };
            icon.SetDynamicResource(VisualElement.StyleProperty, "ImageStyleEntryRegister");
            var frame = new Frame
            {
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { icon, entry }
                }
            };
            frame.SetDynamicResource(VisualElement.StyleProperty, "TextFrameStyle");
            return frame;
        }

        /// <summary>
        /// Font family and color come from dynamic resources, so the icon follows theme changes at
        /// run time.
        /// </summary>
        FontImageSource CreateGlyph(string glyph, double size, string colorKey)
        {
            var source = new FontImageSource { Glyph = glyph, Size = size };
            source.SetDynamicResource(FontImageSource.FontFamilyProperty, "MaterialFontFamily");
            source.SetDynamicResource(FontImageSource.ColorProperty, colorKey);
            return source;
        }

        void SetEntryResources(BorderlessEntry entry)
        {
            entry.SetDynamicResource(VisualElement.StyleProperty, "BorderlessEntry");
            entry.SetDynamicResource(Entry.TextColorProperty, "WhiteDarkFontColor");
        }

        /// <summary>
        /// Starts hidden; CheckData shows it to mark its field as invalid.
        /// </summary>
        Label CreateErrorLabel()
        {
            return new Label { TextColor = Color.Red, FontSize = 13, IsVisible = false };
        }

        /// <summary>
        /// Wired to both the Register label and its frame, so a tap on either one runs it. The
        /// loading dialog is hidden on both exit paths.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            UserDialogs.Instance.ShowLoading(AppResources.Loding, MaskType.Black);
            // If no city has been picked, the empty lblcityid text fails to parse and cityid stays
            // 0. CheckData flags that case separately.
            int.TryParse(lblcityid.Text, out cityid);
            var c  = new Customer
            {
                address = "",
                cityId = cityid,
                eMail = txtemail.Text,
                customerName = txtname.Text,
                mobile = "966" + txtmobile.Text,
                mobileAppAwarenessChannelId = 3,
                customerPassword = txtpass.Text,

            };

            // CheckData contains no awaits, so it finishes synchronously and the error flags are
            // current when they are read below.
            CheckData(c);
            // Nothing is sent to the server while a field error shows.
            if (lblerrname.IsVisible || lblerremail.IsVisible || lblerrmobile.IsVisible
                || lblerrpass.IsVisible || lblerrcity.IsVisible || lblerragrree.IsVisible)
            {
                UserDialogs.Instance.HideLoading();
                return;
            }
            ret = 0;
            foreach (var pol in p)
            {
                var context = new Context { { "Request", "CheckMobileMaster" } }; ;
                // ExecuteAndCaptureAsync runs the register call under the policy and returns an
                // exception as a Failure outcome instead of throwing it, so the loop carries on.
                var httpResponse = await pol.ExecuteAndCaptureAsync(async (ctx) =>

                  {
                     return await ws.Register(c);
                  }, context);

                if (httpResponse.Outcome == OutcomeType.Failure)
                    await DisplayAlert("Books Market", "Error occured, please try again later..", "Ok");
                // A result of 0 or -1 sets ret to 1, which stops the navigation below. Any other
                // result leaves ret unchanged.
                switch (httpResponse.Result)
                {
                    case 0:
                        ret = 1;
                        break;
                    case -1:
                        ret = 1;
                        break;
                }
            }
            // The field flags were already checked above, so at this point ret alone decides
            // whether to go on to verification.
            if (lblerrname.IsVisible == false &&
                lblerremail.IsVisible == false && lblerrmobile.IsVisible == false
                && ret == 0 && lblerrpass.IsVisible == false
                && lblerrcity.IsVisible == false && lblerragrree.IsVisible == false)
            {
                // Stores the nine typed digits without the 966 prefix.
                SettingsServices.MobileNoVerification = txtmobile.Text;
                DependencyService.Get<IMySMSService>().RecieveSMS();
                await Navigation.PushAsync(new verificationMobilePage());
            }
            UserDialogs.Instance.HideLoading();

        }

       /// <summary>
       /// Sets each field's error label from the Customer and the controls, where visible means
       /// invalid. It returns no verdict, so callers read the labels' IsVisible flags.
       /// </summary>
       async void CheckData(Customer customer)
        {
            if (txtname.Text == null || string.IsNullOrEmpty(customer.customerName) || customer.customerName.Length < 1)
            {
                lblerrname.IsVisible = true;
                lblerrname.Text = AppResources.RequiredField;
            }
            else
            {
                lblerrname.IsVisible = false;
                lblerrname.Text = "";
            }
            // customer.mobile always starts with "966", so the null and empty tests never fire.
            // The length test on the typed text is what catches a short number.
            if (txtmobile.Text == null || string.IsNullOrEmpty(customer.mobile) || customer.mobile.Length < 1 || txtmobile.Text.Length < 9)
            {
                lblerrmobile.IsVisible = true;
                lblerrmobile.Text = AppResources.RequiredField;
            }
            else
            { 
                long s1, s2, s3, s4; 
                // Parses the built string in four pieces to confirm they are numeric. For
                // "966512345678" the pieces are "966", "5", "1" and "2345".
                if (Int64.TryParse(customer.mobile.Substring(0, 3), out s1) != false 
                    && Int64.TryParse(customer.mobile.Substring(3, 1), out s2) != false 
                    && Int64.TryParse(customer.mobile.Substring(4, 1), out s3) != false 
                    && Int64.TryParse(customer.mobile.Substring(5, 4), out s4) != false)
                {
                    lblerrmobile.IsVisible = false;
                    lblerrmobile.Text = "";
                }
                else
                {
                    lblerrmobile.IsVisible = true;
                     lblerrmobile.Text =AppResources.NumberOnly;
                }
            }
            if (txtpass.Text == null || string.IsNullOrEmpty(customer.customerPassword) || customer.customerPassword.Length < 1)
            {
                lblerrpass.IsVisible = true;
                lblerrpass.Text = AppResources.RequiredField;
            }
            else
            {
                lblerrpass.IsVisible = false;
                lblerrpass.Text = "";
            }


            // Text that is empty or only whitespace still goes on to chkmail. A valid address
            // hides the label but leaves its earlier text in place.
            if (customer.eMail == null)
            {
                lblerremail.Text = AppResources.RequiredField;
                lblerremail.IsVisible = true;
            }
            else
            {
                if (chkmail())
                {
                    lblerremail.IsVisible = false;
                }
                else
                {
                    lblerremail.Text = AppResources.InvaildEmail;
                    lblerremail.IsVisible = true;
                }
            }
            if (string.IsNullOrEmpty(lblcityid.Text))
            {
                lblerrcity.IsVisible = true;
                lblerrcity.Text = AppResources.RequiredField;

            }
            else
            {
                lblerrcity.IsVisible = false;
                lblerrcity.Text = "";
            }

            // Both branches set the same text, so only IsVisible signals the error.
            if(chk.IsChecked == false)
            {
                lblerragrree.IsVisible = true;
                lblerragrree.Text=AppResources.Agreeontermsofuse;
            }
            else
            {
                lblerragrree.IsVisible = false;
                lblerragrree.Text = AppResources.Agreeontermsofuse;
            }


        }



        /// <summary>
        /// Trims the entry text before validating it. It is called only after CheckData has found
        /// the email to be non-null.
        /// </summary>
        bool chkmail()
        {
            if (IsValidEmail(txtemail.Text.Trim()))
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        private async void Reg_Tapped(object sender, EventArgs e)
        {
            await Launcher.OpenAsync(new Uri("https://bookshop.example/content/Agreeterms.html"));
        }
        /// <summary>
        /// Opens the terms of use page outside the app through the Xamarin.Essentials Launcher.
        /// </summary>
        private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            await Launcher.OpenAsync(new Uri("https://bookshop.example/content/Agreeterms.html"));
        }

        private async void City_Tapped(object sender, EventArgs e)
        {
            // The city page calls SetCity with the choice.
            await Navigation.PushModalAsync(new ModalPages.CityPage(this, 1));
        }

        /// <summary>
        /// An empty name resets the label to "City" and clears the id, so the next CheckData flags
        /// the city as required. Otherwise the id is kept as text for the tap handler to parse.
        /// </summary>
        public void SetCity(string s, int id)
        {
            lbcity.Text = string.IsNullOrEmpty(s) ? "City" : s;
            lblcityid.Text = string.IsNullOrEmpty(s) ? "" : id.ToString();
        }
    }
}
