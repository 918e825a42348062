// Stand-in for the Syncfusion.SfAutoComplete.XForms package (not served here): SfAutoComplete and
// its event args, with the members the app uses. An Entry for the text; below it, while the user
// types, a tappable Label per item of DataSource that starts with the text, then the footer view.
using System;
using System.Collections;
using Xamarin.Forms;

namespace Syncfusion.SfAutoComplete.XForms
{
    public enum SuggestionMode { StartsWith }

    public class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }

    public class SfAutoComplete : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string),
            typeof(SfAutoComplete), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfAutoComplete)b).OnTextChanged((string)n));

        readonly Entry entry = new Entry();
        readonly StackLayout suggestions = new StackLayout();
        readonly ContentView footer = new ContentView();
        IEnumerable source;
        bool open;

        public SfAutoComplete()
        {
            entry.TextChanged += (s, e) =>
            {
                if (entry.Text != Text)
                {
                    open = true;
                    Text = entry.Text;
                }
            };
            Content = new StackLayout { Children = { entry, suggestions, footer } };
            ShowSuggestions();
        }

        /// <summary>Raised whenever Text changes, by typing, by a picked suggestion or by code.</summary>
        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string Watermark
        {
            get { return entry.Placeholder; }
            set { entry.Placeholder = value; }
        }

        public SuggestionMode SuggestionMode { get; set; }

        public View DropDownFooterView
        {
            get { return footer.Content; }
            set { footer.Content = value; }
        }

        public IEnumerable DataSource
        {
            get { return source; }
            set { source = value; ShowSuggestions(); }
        }

        public IEnumerable AutoCompleteSource
        {
            get { return source; }
            set { source = value; ShowSuggestions(); }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // The host finds an entry by the name the page gives the control.
            if (propertyName == nameof(StyleId))
                entry.StyleId = StyleId;
        }

        void OnTextChanged(string text)
        {
            if (entry.Text != text)
                entry.Text = text;
            ValueChanged?.Invoke(this, new ValueChangedEventArgs(text ?? ""));
            ShowSuggestions();
        }

        void ShowSuggestions()
        {
            suggestions.Children.Clear();
            var text = Text ?? "";
            footer.IsVisible = open && text.Length > 0;
            if (!footer.IsVisible || source == null)
                return;
            foreach (var item in source)
            {
                var suggestion = item?.ToString() ?? "";
                if (!suggestion.StartsWith(text, StringComparison.CurrentCultureIgnoreCase))
                    continue;
                var label = new Label { Text = suggestion };
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) =>
                {
                    open = false;
                    Text = suggestion;
                };
                label.GestureRecognizers.Add(tap);
                suggestions.Children.Add(label);
            }
        }
    }
}
