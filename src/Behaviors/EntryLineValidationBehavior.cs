using System.Linq;
using Xamarin.Forms;

namespace BookStore.Behaviors
{
    /// <summary>
    /// Checks an entry as it is typed and shows bad input in red. ManayType "NameLine" allows
    /// letters and spaces only; any other type only needs some text.
    /// </summary>
    public class EntryLineValidationBehavior : Behavior<Entry>
    {
        public bool IsValid { get; set; }
        public string ManayType { get; set; }

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(entry);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            string text = e.NewTextValue ?? "";
            IsValid = text.Trim().Length > 0 && (ManayType != "NameLine" || text.All(c => char.IsLetter(c) || c == ' '));
            ((Entry)sender).TextColor = IsValid ? Color.Default : Color.Red;
        }
    }
}
