// Stand-in for the Syncfusion.SfListView.XForms package (not served here): SfListView and the
// types the app names, with the members it uses. Items are standard Xamarin.Forms views, each
// tappable through a TapGestureRecognizer; "load more" is a Button shown while the command can run.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    /// <summary>
    /// Auto and AutoOnScroll do nothing more here than Manual: each only lets the Load more button
    /// show. Syncfusion's SfListView loads on its own when the list reaches its end under those
    /// options.
    /// </summary>
    public enum LoadMoreOption { None, Manual, Auto, AutoOnScroll }

    public abstract class LayoutBase
    {
    }

    public class GridLayout : LayoutBase
    {
        public int SpanCount { get; set; } = 1;
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object itemData)
        {
            ItemData = itemData;
        }

        public object ItemData { get; }
    }

    public class SfListView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource),
            typeof(IEnumerable), typeof(SfListView), null, propertyChanged: OnItemsSourceChanged);
        public static readonly BindableProperty LoadMoreCommandProperty = BindableProperty.Create(nameof(LoadMoreCommand),
            typeof(ICommand), typeof(SfListView), null, propertyChanged: OnLoadMoreCommandChanged);
        public static readonly BindableProperty LoadMoreCommandParameterProperty = BindableProperty.Create(nameof(LoadMoreCommandParameter),
            typeof(object), typeof(SfListView), null, propertyChanged: (b, o, n) => ((SfListView)b).UpdateLoadMore());
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy),
            typeof(bool), typeof(SfListView), false, propertyChanged: (b, o, n) => ((SfListView)b).UpdateLoadMore());
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem),
            typeof(object), typeof(SfListView), null, BindingMode.TwoWay);
        public static readonly BindableProperty SelectionBackgroundColorProperty = BindableProperty.Create(nameof(SelectionBackgroundColor),
            typeof(Color), typeof(SfListView), Color.Default);
        public static readonly BindableProperty FocusBorderThicknessProperty = BindableProperty.Create("FocusBorderThickness",
            typeof(Thickness), typeof(SfListView), default(Thickness));
        public static readonly BindableProperty IsScrollBarVisibleProperty = BindableProperty.Create("IsScrollBarVisible",
            typeof(bool), typeof(SfListView), true);

        readonly Grid items = new Grid();
        readonly Button loadMore = new Button { Text = "Load more" };
        readonly Label loading = new Label { Text = "Loading..." };
        DataTemplate itemTemplate;
        LayoutBase layoutManager;
        LoadMoreOption loadMoreOption;

        public SfListView()
        {
            loadMore.Clicked += (s, e) => LoadMoreCommand?.Execute(LoadMoreCommandParameter);
            // The rows sit in a plain Grid with no ScrollView. This stub therefore neither scrolls
            // nor virtualizes its items, unlike SfListView.
            Content = new StackLayout { Children = { items, loadMore, loading } };
            UpdateLoadMore();
        }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public ICommand LoadMoreCommand
        {
            get { return (ICommand)GetValue(LoadMoreCommandProperty); }
            set { SetValue(LoadMoreCommandProperty, value); }
        }

        public object LoadMoreCommandParameter
        {
            get { return GetValue(LoadMoreCommandParameterProperty); }
            set { SetValue(LoadMoreCommandParameterProperty, value); }
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>
        /// The selection colour is stored but never read, so a tapped row is not highlighted here,
        /// while SfListView paints it.
        /// </summary>
        public Color SelectionBackgroundColor
        {
            get { return (Color)GetValue(SelectionBackgroundColorProperty); }
            set { SetValue(SelectionBackgroundColorProperty, value); }
        }

        /// <summary>
        /// ItemTemplate is a plain property in this stub, so XAML can only set it directly.
        /// SfListView declares it as a bindable property.
        /// </summary>
        public DataTemplate ItemTemplate
        {
            get { return itemTemplate; }
            set { itemTemplate = value; Realize(); }
        }

        public LayoutBase LayoutManager
        {
            get { return layoutManager; }
            set { layoutManager = value; Arrange(); }
        }

        public LoadMoreOption LoadMoreOption
        {
            get { return loadMoreOption; }
            set { loadMoreOption = value; UpdateLoadMore(); }
        }

        /// <summary>
        /// These three values are kept but never read. Rows take their natural height with no
        /// spacing and cannot be swiped, whereas SfListView applies ItemSize, ItemSpacing and
        /// AllowSwiping.
        /// </summary>
        public double ItemSize { get; set; }
        public Thickness ItemSpacing { get; set; }
        public bool AllowSwiping { get; set; }

        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (SfListView)bindable;
            if (oldValue is INotifyCollectionChanged oldItems)
                oldItems.CollectionChanged -= list.OnCollectionChanged;
            if (newValue is INotifyCollectionChanged newItems)
                newItems.CollectionChanged += list.OnCollectionChanged;
            list.Realize();
        }

        static void OnLoadMoreCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (SfListView)bindable;
            if (oldValue is ICommand oldCommand)
                oldCommand.CanExecuteChanged -= list.OnCanExecuteChanged;
            if (newValue is ICommand newCommand)
                newCommand.CanExecuteChanged += list.OnCanExecuteChanged;
            list.UpdateLoadMore();
        }

        void OnCanExecuteChanged(object sender, EventArgs e) => UpdateLoadMore();

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewStartingIndex == items.Children.Count)
            {
                foreach (var item in e.NewItems)
                    items.Children.Add(CreateItemView(item));
                Arrange();
                UpdateLoadMore();
            }
            else
                Realize();
        }

        void Realize()
        {
            items.Children.Clear();
            if (ItemsSource != null)
                foreach (var item in ItemsSource)
                    items.Children.Add(CreateItemView(item));
            Arrange();
            UpdateLoadMore();
        }

        View CreateItemView(object item)
        {
            var template = itemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : itemTemplate;
            var content = template?.CreateContent();
            View view;
            if (content is ViewCell cell)
            {
                view = cell.View;
                cell.View = null;
            }
            else
                view = content as View ?? new Label { Text = item?.ToString() };
            var itemView = new ContentView { Content = view, BindingContext = item };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                SelectedItem = item;
                ItemTapped?.Invoke(this, new ItemTappedEventArgs(item));
            };
            itemView.GestureRecognizers.Add(tap);
            return itemView;
        }

        void Arrange()
        {
            var span = Math.Max(1, (layoutManager as GridLayout)?.SpanCount ?? 1);
            for (var i = 0; i < items.Children.Count; i++)
            {
                Grid.SetRow(items.Children[i], i / span);
                Grid.SetColumn(items.Children[i], i % span);
            }
        }

        void UpdateLoadMore()
        {
            loading.IsVisible = IsBusy;
            loadMore.IsVisible = !IsBusy && loadMoreOption != LoadMoreOption.None
                && LoadMoreCommand != null && LoadMoreCommand.CanExecute(LoadMoreCommandParameter);
        }
    }
}

namespace Syncfusion.ListView.XForms.Helpers
{
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }
}
