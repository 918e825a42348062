/*
 * Holds one value together with a list of validation rules, and tracks whether the value passed
 * them. Setting Value raises PropertyChanged and, while CleanOnChange is true, marks it valid
 * again. Validate runs every rule against the current Value and stores the messages of the failing
 * ones.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BookStore.Validation
{
    public class ValidatableObject<T> : IValidatable<T>, INotifyPropertyChanged
    {
        #region properties

        private T _value;

        public List<IValidationRule<T>> Validations { get; } = new List<IValidationRule<T>> ();
        public List<string> Errors { get; set; } = new List<string>();
        public bool CleanOnChange { get; set; } = true;
        public bool IsValid { get; set; } = true;

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion PropertyChanged

        #region Methods

        public T Value
        {
            get => _value;
            set
            {
                _value = value;
                // Setting a value does not run the rules and does not clear Errors, so old
                // messages stay until the next Validate call.
                if (CleanOnChange)
                    IsValid = true;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
            }
        }

        #region Validation

        public virtual bool Validate()
        {
            // The old list is cleared and then replaced by a new one. Code still holding the old
            // list sees it emptied, not refilled.
            Errors.Clear();

            var items = Validations.Where(v => !v.Check(Value)).Select(v => v.ValidationMessage);
            Errors = items.ToList();
            // With no rules, or when all rules pass, Errors is empty and IsValid becomes true.
            IsValid = !Errors.Any();
            return IsValid;
        }

        #endregion


        public override string ToString()
            => string.Format("{0}", Value);

        #endregion

    }
}
