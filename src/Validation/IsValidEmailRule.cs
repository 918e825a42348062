/*
 * Accepts a value as an email only if MailAddress parses its text and the parsed address equals
 * that text exactly; exceptions yield false.
 */
using System.Net.Mail;

namespace BookStore.Validation
{
    public class IsValidEmailRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            try
            {
                MailAddress addr = new MailAddress($"{value}");
                return addr.Address == $"{value}";
            }
            catch
            {
                return false;
            }
        }
    }
}
