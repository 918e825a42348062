using System.Linq;
using Xamarin.Forms;

namespace BookStore.Behaviors
{
    /// <summary>
    /// Shows a mobile number in red while it holds anything but digits.
    /// </summary>
    public class PhoneLineValidationBehavior : Behavior<Entry>
    {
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
            // char.IsDigit accepts decimal digits of any script, not only 0-9. Null or empty text
            // counts as all digits and keeps the default color.
            bool digits = (e.NewTextValue ?? "").All(char.IsDigit);
            ((Entry)sender).TextColor = digits ? Color.Default : Color.Red;
        }
    }
}
