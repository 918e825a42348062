using Xamarin.Forms;

namespace BookStore.CustomControl
{
    /// <summary>
    /// One dot per item of the carousel it lies in: the selected item's dot takes
    /// SelectedIndicatorStyle, the others UnselectedIndicatorStyle. Tapping a dot selects its item.
    /// </summary>
    public class IndicatorsControl : StackLayout
    {
        /// <summary>
        /// A change of style redraws at once, using the last count and selection.
        /// SelectedIndicatorStyle is a plain property, so changing it redraws nothing until the
        /// next Show.
        /// </summary>
        public static readonly BindableProperty UnselectedIndicatorStyleProperty =
            BindableProperty.Create(nameof(UnselectedIndicatorStyle), typeof(Xamarin.Forms.Style), typeof(IndicatorsControl), null,
                propertyChanged: (b, o, n) => ((IndicatorsControl)b).Show(((IndicatorsControl)b).count, ((IndicatorsControl)b).selected));

        int count, selected;

        public IndicatorsControl()
        {
            Orientation = StackOrientation.Horizontal;
            HorizontalOptions = LayoutOptions.Center;
        }

        public Xamarin.Forms.Style UnselectedIndicatorStyle
        {
            get => (Xamarin.Forms.Style)GetValue(UnselectedIndicatorStyleProperty);
            set => SetValue(UnselectedIndicatorStyleProperty, value);
        }

        public Xamarin.Forms.Style SelectedIndicatorStyle { get; set; }

        internal void Show(int count, int selected)
        {
            this.count = count;
            this.selected = selected;
            Children.Clear();
            for (int i = 0; i < count; i++)
            {
                // A copy is made on each pass so that every tap handler keeps its own index; the
                // loop variable is shared across passes.
                int index = i;
                var dot = new Label
                {
                    Text = i == selected ? "●" : "○",
                    Style = i == selected ? SelectedIndicatorStyle : UnselectedIndicatorStyle
                };
                var tap = new TapGestureRecognizer();
                // Parent must be a CarouselView, or the cast throws. Setting SelectedIndex there
                // calls Show on this control again.
                tap.Tapped += (s, e) => ((Views.CustomView.CarouselView)Parent).SelectedIndex = index;
                dot.GestureRecognizers.Add(tap);
                Children.Add(dot);
            }
        }
    }
}
