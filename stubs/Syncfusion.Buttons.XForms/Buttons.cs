// Stand-in for the Syncfusion.Buttons.XForms package (not served here): SfButton, SfChipGroup,
// SfRadioGroup and SfRadioButton with their event args, with the members the app uses. A chip is
// a CheckBox (its state) beside a Label (its text) that a tap toggles; a radio button is a RadioButton.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Syncfusion.XForms.Border;
using Xamarin.Forms;
using ChipSelectionChangedEventArgs = Syncfusion.Buttons.XForms.SfChip.SelectionChangedEventArgs;

namespace Syncfusion.XForms.Buttons
{
    /// <summary>A border whose tap runs Command.</summary>
    public class SfButton : SfBorder
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SfButton));
        /// <summary>
        /// TextColor, FontFamily, FontSize and BorderWidth are only stored here, while the real
        /// SfButton applies them to its text and border.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create("TextColor", typeof(Color), typeof(SfButton), Color.Default);
        public static readonly BindableProperty FontFamilyProperty =
            BindableProperty.Create("FontFamily", typeof(string), typeof(SfButton));
        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create("FontSize", typeof(double), typeof(SfButton), -1d);
        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create("BorderWidth", typeof(double), typeof(SfButton), 0d);

        public SfButton()
        {
            var tap = new TapGestureRecognizer();
            // A tap runs Command with a null parameter, since this stub has no CommandParameter,
            // while the real SfButton passes its CommandParameter to the command.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
            GestureRecognizers.Add(tap);
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
    }

    public enum ChipType { Filter, Choice }

    /// <summary>
    /// A chip per item of ItemsSource. Filter chips toggle on tap (any number selected); a tapped
    /// Choice chip becomes the only one selected.
    /// </summary>
    public class SfChipGroup : ContentView
    {
        readonly List<object> selected = new List<object>();
        readonly List<(object Item, View Chip, CheckBox Box)> chips = new List<(object, View, CheckBox)>();
        Layout<View> chipLayout = new FlexLayout { Wrap = FlexWrap.Wrap };
        IEnumerable itemsSource;

        public SfChipGroup()
        {
            Content = chipLayout;
        }

        public event EventHandler<ChipSelectionChangedEventArgs> SelectionChanged;

        public ChipType Type { get; set; }
        public string DisplayMemberPath { get; set; }
        public Color SelectedChipBackgroundColor { get; set; }
        public Thickness ChipPadding { get; set; }
        /// <summary>
        /// Only stored here, while the real chip group colours its selection indicator with it.
        /// </summary>
        public Color SelectionIndicatorColor { get; set; }

        public Layout<View> ChipLayout
        {
            get { return chipLayout; }
            set { chipLayout = value; Content = value; Build(); }
        }

        /// <summary>A new source starts with nothing selected.</summary>
        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set { itemsSource = value; selected.Clear(); Build(); }
        }

        /// <summary>Setting it selects exactly the given items, raising SelectionChanged for each change.</summary>
        public IList SelectedItems
        {
            get { return selected.ToList(); }
            set { Select(value?.Cast<object>().ToList() ?? new List<object>()); }
        }

        void Build()
        {
            chipLayout.Children.Clear();
            chips.Clear();
            if (itemsSource == null)
                return;
            foreach (var item in itemsSource)
            {
                var box = new CheckBox();
                var text = new Label();
                text.SetBinding(Label.TextProperty, DisplayMemberPath ?? ".");
                var chip = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = ChipPadding, BindingContext = item, Children = { box, text } };
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => Tap(item);
                text.GestureRecognizers.Add(tap);
                box.CheckedChanged += (s, e) =>
                {
                    if (e.Value != selected.Contains(item))
                        Tap(item);
                };
                chips.Add((item, chip, box));
                chipLayout.Children.Add(chip);
            }
            Show();
        }

        void Tap(object item)
        {
            if (Type == ChipType.Choice)
                Select(new List<object> { item });
            else if (selected.Contains(item))
                Select(selected.Where(i => !Equals(i, item)).ToList());
            else
                Select(selected.Concat(new[] { item }).ToList());
        }

        void Select(List<object> now)
        {
            var added = now.Where(i => !selected.Contains(i)).ToList();
            var removed = selected.Where(i => !now.Contains(i)).ToList();
            selected.Clear();
            selected.AddRange(now);
            Show();
            for (var i = 0; i < Math.Max(added.Count, removed.Count); i++)
                SelectionChanged?.Invoke(this, new ChipSelectionChangedEventArgs(
                    i < added.Count ? added[i] : null, i < removed.Count ? removed[i] : null));
        }

        void Show()
        {
            foreach (var (item, chip, box) in chips)
            {
                box.IsChecked = selected.Contains(item);
                chip.BackgroundColor = box.IsChecked ? SelectedChipBackgroundColor : Color.Default;
            }
        }
    }

    /// <summary>A RadioButton that shows Text; its SfRadioGroup keeps one checked.</summary>
    public class SfRadioButton : RadioButton
    {
        public string Text
        {
            get { return Content as string; }
            set { Content = value; }
        }
    }

    /// <summary>Holds SfRadioButtons as children and raises CheckedChanged for the one checked.</summary>
    public class SfRadioGroup : StackLayout
    {
        public event EventHandler<CheckedChangedEventArgs> CheckedChanged;

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            if (child is SfRadioButton radio)
                radio.CheckedChanged += OnRadioChanged;
        }

        void OnRadioChanged(object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            if (e.Value)
                CheckedChanged?.Invoke(this, new CheckedChangedEventArgs((SfRadioButton)sender));
        }
    }

    public class CheckedChangedEventArgs : EventArgs
    {
        public CheckedChangedEventArgs(SfRadioButton currentItem)
        {
            CurrentItem = currentItem;
        }

        public SfRadioButton CurrentItem { get; }
    }
}

namespace Syncfusion.Buttons.XForms.SfChip
{
    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(object addedItem, object removedItem)
        {
            AddedItem = addedItem;
            RemovedItem = removedItem;
        }

        public object AddedItem { get; }
        public object RemovedItem { get; }
    }
}
