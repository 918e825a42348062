/*
 * Builds label, list, button, border and separator styles plus a catalog header template, keyed by
 * name.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Syncfusion.ListView.XForms;

namespace BookStore.Style
{
    [Xamarin.Forms.Internals.PreserveAttribute(AllMembers = true)]
    public partial class ProductCatalogStyle : ResourceDictionary
    {
        /// <summary>
        /// Reads FontIcons from Application.Current.Resources, so application resources must be
        /// loaded before this runs.
        /// </summary>
        private void InitializeComponent()
        {
            Xamarin.Forms.Style labelStyle = new Xamarin.Forms.Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = new DynamicResource("Gray-700")
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = "droid"
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = (double)14
                    },
                    new Setter
                    {
                        Property = Label.LineHeightProperty,
                        Value = Device.RuntimePlatform == "Android" ? 1.5 : -1
                    },
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Start
                    },
                    new Setter
                    {
                        Property = Label.VerticalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                    new Setter
                    {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = Label.HorizontalOptionsProperty,
                        Value = LayoutOptions.Start
                    },
                }
            };

            Xamarin.Forms.Style listViewStyle = new Xamarin.Forms.Style(typeof(SfListView))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = SfListView.BackgroundColorProperty,
                        Value = new DynamicResource("Gray-White")
                    },
                    new Setter
                    {
                        Property = SfListView.FocusBorderThicknessProperty,
                        Value = new Thickness(0)
                    },
                    new Setter
                    {
                        Property = SfListView.SelectionBackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter
                    {
                        Property = SfListView.IsScrollBarVisibleProperty,
                        Value = false
                    },
                    new Setter
                    {
                        Property = View.VerticalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                }
            };

            HeaderTemplateLoader headerTemplateLoader = new HeaderTemplateLoader();
            DataTemplate headerDataTemplate = new DataTemplate(headerTemplateLoader.LoadDataTemplate);
            headerTemplateLoader.parentValues = new object[] { headerDataTemplate, this };
            headerTemplateLoader.root = this;

            Xamarin.Forms.Style buttonStyle = new Xamarin.Forms.Style(typeof(SfButton))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = SfButton.BackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter
                    {
                        Property = SfButton.TextColorProperty,
                        Value = new DynamicResource("Gray-700")
                    },
                    new Setter
                    {
                        Property = SfButton.FontFamilyProperty,
                        Value = "droid"
                    },
                    new Setter
                    {
                        Property = SfButton.FontSizeProperty,
                        Value = 16
                    },
                }
            };

            Xamarin.Forms.Style optionButtonLabelStyle = new Xamarin.Forms.Style(typeof(Label))
            {
                BasedOn = labelStyle,
                Setters =
                {
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                    new Setter
                    {
                        Property = Label.HorizontalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                }
            };

            Xamarin.Forms.Style navigationBarButtonStyle = new Xamarin.Forms.Style(typeof(SfButton))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = SfButton.TextColorProperty,
                        Value = new DynamicResource("Gray-600")
                    },
                    new Setter
                    {
                        Property = SfButton.FontSizeProperty,
                        Value = 18
                    },
                    new Setter
                    {
                        Property = SfButton.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = SfButton.HorizontalOptionsProperty,
                        Value = LayoutOptions.Fill
                    },
                    new Setter
                    {
                        Property = SfButton.BackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter
                    {
                        Property = SfButton.BorderWidthProperty,
                        Value = (double)0
                    },
                    new Setter
                    {
                        Property = SfButton.FontFamilyProperty,
                        Value = Application.Current.Resources["FontIcons"]
                    },
                }
            };

            Xamarin.Forms.Style bookmarkIconStyle = new Xamarin.Forms.Style(typeof(SfButton))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = SfButton.TextColorProperty,
                        Value = new DynamicResource("Gray-600")
                    },
                    new Setter
                    {
                        Property = SfButton.FontSizeProperty,
                        Value = 16
                    },
                    new Setter
                    {
                        Property = SfButton.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = SfButton.BackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter
                    {
                        Property = SfButton.BorderWidthProperty,
                        Value = (double)0
                    },
                    new Setter
                    {
                        Property = SfButton.FontFamilyProperty,
                        Value = Application.Current.Resources["FontIcons"]
                    },
                }
            };

            Xamarin.Forms.Style borderStyle = new Xamarin.Forms.Style(typeof(SfBorder))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = SfBorder.BackgroundColorProperty,
                        Value = new DynamicResource("Gray-White")
                    },
                    new Setter
                    {
                        Property = SfBorder.BorderColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter
                    {
                        Property = SfBorder.CornerRadiusProperty,
                        Value = new Thickness(25)
                    },
                    new Setter
                    {
                        Property = View.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                }
            };

            Xamarin.Forms.Style separatorStyle = new Xamarin.Forms.Style(typeof(BoxView))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = BoxView.HeightRequestProperty,
                        Value = 1
                    },
                    new Setter
                    {
                        Property = BoxView.BackgroundColorProperty,
                        Value = new DynamicResource("Gray-200")
                    },
                }
            };

            Xamarin.Forms.Style navigationBarButton = new Xamarin.Forms.Style(typeof(SfButton))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = SfButton.TextColorProperty,
                        Value = new DynamicResource("Gray-600")
                    },
                    new Setter
                    {
                        Property = SfButton.FontSizeProperty,
                        Value = 18
                    },
                    new Setter
                    {
                        Property = SfButton.WidthRequestProperty,
                        Value = 38
                    },
                    new Setter
                    {
                        Property = SfButton.HeightRequestProperty,
                        Value = 38
                    },
                    new Setter
                    {
                        Property = SfBorder.CornerRadiusProperty,
                        Value = new Thickness(4)
                    },
                    new Setter
                    {
                        Property = SfButton.PaddingProperty,
                        Value = new Thickness(0)
                    },
                    new Setter
                    {
                        Property = SfButton.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = SfButton.HorizontalOptionsProperty,
                        Value = LayoutOptions.Fill
                    },
                    new Setter
                    {
                        Property = SfButton.BackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter
                    {
                        Property = SfButton.BorderWidthProperty,
                        Value = (double)0
                    },
                    new Setter
                    {
                        Property = SfButton.FontFamilyProperty,
                        Value = Application.Current.Resources["FontIcons"]
                    },
                }
            };

            Xamarin.Forms.Style headerLabelStyle = new Xamarin.Forms.Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = new DynamicResource("Gray-800")
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = new DynamicResource("droid")
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = 12
                    },
                    new Setter
                    {
                        Property = Label.LineHeightProperty,
                        Value = Device.RuntimePlatform == "Android" ? 1.5 : -1
                    },
                }
            };

            Xamarin.Forms.Style favouriteButton = new Xamarin.Forms.Style(typeof(SfButton))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = SfButton.BackgroundColorProperty,
                        Value = new DynamicResource("Transparent")
                    },
                    new Setter
                    {
                        Property = SfButton.FontFamilyProperty,
                        Value = Application.Current.Resources["FontIcons"]
                    },
                    new Setter
                    {
                        Property = SfButton.FontSizeProperty,
                        Value = 18
                    },
                    new Setter
                    {
                        Property = SfButton.HorizontalOptionsProperty,
                        Value = LayoutOptions.End
                    },
                    new Setter
                    {
                        Property = SfButton.VerticalOptionsProperty,
                        Value = LayoutOptions.Start
                    },
                }
            };

            Xamarin.Forms.Style bookTitleStyle = new Xamarin.Forms.Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = new DynamicResource("Gray-700")
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = "droid"
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = Device.RuntimePlatform == "Android" ? 22d
                            : Device.RuntimePlatform == "iOS" ? 20d
                            : (double)Label.FontSizeProperty.DefaultValue
                    },
                    new Setter
                    {
                        Property = Label.LineHeightProperty,
                        Value = Device.RuntimePlatform == "Android" ? 1.5 : -1
                    },
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Start
                    },
                    new Setter
                    {
                        Property = Label.VerticalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                    new Setter
                    {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = Label.HorizontalOptionsProperty,
                        Value = LayoutOptions.Start
                    },
                }
            };

            // Apply
            this.Add("LabelStyle", labelStyle);
            this.Add("SfListViewStyle", listViewStyle);
            this.Add("CatalogDefaultHeaderTemplate", headerDataTemplate);
            this.Add("SfButtonStyle", buttonStyle);
            this.Add("OptionButtonLabelStyle", optionButtonLabelStyle);
            this.Add("NavigationBarButtonStyle", navigationBarButtonStyle);
            this.Add("BookmarkIconStyle", bookmarkIconStyle);
            this.Add("SfBorderStyle", borderStyle);
            this.Add("SeparatorStyle", separatorStyle);
            this.Add("NavigationBarButton", navigationBarButton);
            this.Add("HeaderLabelStyle", headerLabelStyle);
            this.Add("FavouriteButton", favouriteButton);
            this.Add("BookTitleFontSize", bookTitleStyle);
        }
    }
}
