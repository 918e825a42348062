// Stand-in for Xamarin.Forms.OpenWhatsApp, which no registry here serves. It prints the chat
// WhatsApp would be asked to open.
using System;

namespace Xamarin.Forms.OpenWhatsApp
{
    public static class Chat
    {
        public static void Open(string number, string message) => Console.WriteLine($"[whatsapp] chat with {number}: {message}");
    }
}
