// Stand-in for Xamarin.Essentials' Share, Email and PhoneDialer: the served package's netstandard
// build throws for every member. Each prints what the phone would be asked to do.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Only a parameterless constructor exists here, while the Xamarin.Essentials class also has
    /// constructors taking a message.
    /// </summary>
    public class FeatureNotSupportedException : Exception
    {
    }

    public class ShareTextRequest
    {
        public string Title { get; set; }
        public string Text { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Console.WriteLine($"[share] {request.Title}: {request.Text}");
            return Task.CompletedTask;
        }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; }
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            Console.WriteLine($"[email] to {string.Join(", ", message.To ?? new List<string>())}, subject: {message.Subject}, body: {message.Body}");
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number)) throw new ArgumentNullException(nameof(number));
            Console.WriteLine($"[call] {number}");
        }
    }
}
