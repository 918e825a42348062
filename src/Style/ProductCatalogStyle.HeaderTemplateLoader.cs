/*
 * Builds the header bar for the product catalog: a horizontal, end-aligned row holding a filter
 * button and a sort button, each made of an icon label and a text label. The buttons' commands
 * bind to "FilterCommand" and "SortCommand" on whatever binding context the returned view
 * receives. Static resources such as styles, icon glyphs and font families are looked up through
 * FindResource, which searches parentValues first and then the application resources. parentValues
 * has to be assigned before LoadDataTemplate runs, or only the application resources are searched.
 */
namespace BookStore.Style
{
    using Syncfusion.XForms.Buttons;
    using Xamarin.Forms;

    public partial class ProductCatalogStyle : ResourceDictionary
    {
        /// <summary>
        /// Template for the filter and sort option buttons
        /// </summary>
        private sealed partial class HeaderTemplateLoader
        {
            /// <summary>
            /// Searched in array order, so the first entry that holds a key wins over later entries
            /// and over the application resources.
            /// </summary>
            internal object[] parentValues;
            internal ProductCatalogStyle root;
            internal object LoadDataTemplate()
            {
                // Parent layout as like ToolBar
                StackLayout parentLayout = new StackLayout()
                {
                    VerticalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 8,
                    HorizontalOptions = LayoutOptions.End,
                };
                // Unlike the FindResource lookups, this is a dynamic resource, so the background
                // follows later changes to the "Gray-White" entry.
                parentLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");

                // Filter button
                SfButton filterButton = new SfButton()
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    CornerRadius = new Thickness(4),
                    Style = (Style)this.FindResource("SfButtonStyle"),
                    HeightRequest = 32
                };
                // The path has no source, so it resolves against the binding context the button
                // inherits from the returned layout; nothing here sets that context.
                filterButton.SetBinding(SfButton.CommandProperty, new Binding("FilterCommand"));

                // Filter button inner layout as like stackpanel
                StackLayout filterButtonStackLayout = new StackLayout()
                {
                    Padding = new Thickness(8, 5, 8, 6),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 8,
                    VerticalOptions = LayoutOptions.Center
                };

                // Filter icon
                Label filterIcon = new Label()
                {
                    FontFamily = (string)this.FindResource("FontIcons"),
                    FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("18"),
                    Style = (Style)this.FindResource("OptionButtonLabelStyle"),
                    Text = (string)this.FindResource("Filter"),
                    VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End"),
                };

                // Filter label
                Label filterLabel = new Label()
                {
                    FontFamily = (string)this.FindResource("droid"),
                    Style = (Style)this.FindResource("OptionButtonLabelStyle"),
                    Text = "Filter",
                    VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center")
                };

                // Children are added icon first, so in the horizontal layout the icon sits to the
                // left of the text.
                filterButtonStackLayout.Children.Add(filterIcon);
                filterButtonStackLayout.Children.Add(filterLabel);
                filterButton.Content = filterButtonStackLayout;
                // The filter button is added before the sort button, so it appears to the left of
                // it within the end-aligned row.
                parentLayout.Children.Add(filterButton);

                // Sort button
                SfButton sortButton = new SfButton()
                {
                    CornerRadius = new Thickness(4),
                    Style = (Style)this.FindResource("SfButtonStyle")
                };
                // This button has no HeightRequest, so its height comes from its style and content
                // rather than the 32 set on the filter button.
                sortButton.SetBinding(SfButton.CommandProperty, new Binding("SortCommand"));

                // Sort button inner layout as like stack panel
                StackLayout sortButtonStackLayout = new StackLayout()
                {
                    Padding = new Thickness(8, 5, 8, 6),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 8
                };

                // Sort icon
                Label sortIcon = new Label()
                {
                    FontFamily = (string)this.FindResource("FontIcons"),
                    FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("18"),
                    Style = (Style)this.FindResource("OptionButtonLabelStyle"),
                    Text = (string)this.FindResource("Sort"),
                    VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End"),
                };

                // Sort label
                Label sortLabel = new Label()
                {
                    FontFamily = (string)this.FindResource("droid"),
                    Style = (Style)this.FindResource("OptionButtonLabelStyle"),
                    Text = "Sorting"
                };

                sortButtonStackLayout.Children.Add(sortIcon);
                sortButtonStackLayout.Children.Add(sortLabel);
                sortButton.Content = sortButtonStackLayout;
                parentLayout.Children.Add(sortButton);

                // A new view tree is built on every call and nothing is cached, so each call
                // returns independent controls.
                return parentLayout;
            }

            // Looks a static resource up through the enclosing elements, then the application
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (object parent in parentValues)
                    {
                        // Each parent is treated as a dictionary itself or as an element that
                        // carries one; entries of any other type leave resources null and are
                        // skipped.
                        ResourceDictionary resources = parent as ResourceDictionary ?? (parent as VisualElement)?.Resources;
                        if (resources != null && resources.TryGetValue(key, out object value))
                        {
                            return value;
                        }
                    }
                }

                // Application.Current is checked first because there may be no running application
                // when the template is loaded.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object appValue))
                {
                    return appValue;
                }

                // A missing key yields null, and the casts at the call sites pass null through,
                // leaving that property unset instead of throwing; a value of the wrong type would
                // still throw at its cast.
                return null;
            }
        }
    }
}
