// Stand-in for Acr.UserDialogs (progress dialogs), which no registry here serves.
// A progress dialog is printed when it shows and when it is closed.
using System;

namespace Acr.UserDialogs
{
    public enum MaskType { Black }

    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        public ProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null) =>
            new ProgressDialog(title, show);
    }

    public class ProgressDialog : IDisposable
    {
        readonly string title;
        readonly bool shown;

        public ProgressDialog(string title, bool show)
        {
            this.title = title;
            shown = show;
            if (shown) Console.WriteLine($"[progress] {title}");
        }

        public int PercentComplete { get; set; }

        public void Dispose()
        {
            if (shown) Console.WriteLine($"[progress] {title} closed");
        }
    }
}
