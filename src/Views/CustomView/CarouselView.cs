using System;
using System.Collections;
using System.Linq;
using BookStore.CustomControl;
using BookStore.Processors;
using Xamarin.Forms;

namespace BookStore.Views.CustomView
{
    /// <summary>
    /// Shows the item at SelectedIndex through ItemTemplate. A swipe, or a tap on an indicator
    /// dot, moves to another item. Child views (the indicators) lie over the item.
    /// </summary>
    public class CarouselView : Grid
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselView), null,
                propertyChanged: (b, o, n) => ((CarouselView)b).Show());

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CarouselView), 0, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((CarouselView)b).Show());

        readonly ContentView current = new ContentView();
        DataTemplate itemTemplate;

        public CarouselView(BaseCarouselFrontViewProcessor frontViewProcessor, BaseCarouselBackViewProcessor backViewProcessor)
        {
            // current is the first child, so indicator controls added later draw over the item.
            Children.Add(current);
            AddSwipe(SwipeDirection.Left, 1);
            AddSwipe(SwipeDirection.Right, -1);
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => itemTemplate;
            // A plain property, not bindable, so it cannot take a XAML binding. Setting it redraws
            // at once.
            set { itemTemplate = value; Show(); }
        }

        int Count => ItemsSource?.Cast<object>().Count() ?? 0;

        void AddSwipe(SwipeDirection direction, int step)
        {
            var swipe = new SwipeGestureRecognizer { Direction = direction };
            // Clamped to 0..Count-1. With 3 items, swiping left at index 2 stays at 2; with no
            // items, the result is 0.
            swipe.Swiped += (s, e) => SelectedIndex = Math.Max(0, Math.Min(Count - 1, SelectedIndex + step));
            GestureRecognizers.Add(swipe);
        }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            // Without this, indicators added after ItemsSource is set would show no dots until the
            // next change.
            if (child is IndicatorsControl)
                Show();
        }

        void Show()
        {
            // An index past the end, or a null item, gives null, which clears the view instead of
            // throwing.
            object item = ItemsSource?.Cast<object>().ElementAtOrDefault(SelectedIndex);
            View view = null;
            if (item != null && ItemTemplate != null)
            {
                // A fresh view is built on every redraw. The template must produce a View, or the
                // cast throws.
                view = (View)ItemTemplate.CreateContent();
                view.BindingContext = item;
            }
            current.Content = view;
            foreach (var indicators in Children.OfType<IndicatorsControl>())
                indicators.Show(Count, SelectedIndex);
        }
    }
}
