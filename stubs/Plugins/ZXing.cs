// Stand-in for ZXing.Net.Mobile.Forms, ZXing.Mobile and ZXing (the barcode scanner), which no
// registry here serves. The scanner page waits for the host, which reads a code with Scan(text).
using System.Threading.Tasks;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace ZXing
{
    public class Result
    {
        public Result(string text) { Text = text; }
        public string Text { get; }
    }
}

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerPage : ContentPage
    {
        public ZXingScannerPage()
        {
            Title = "Scan";
            Content = new Label { Text = "Point the camera at a barcode" };
        }

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; } = true;

        // What the camera does when it reads a code (nothing once scanning has stopped).
        public void Scan(string text)
        {
            if (IsScanning) OnScanResult?.Invoke(new Result(text));
        }
    }
}

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        // Shows a scanner page over the app and returns the first code read on it.
        public async Task<Result> Scan()
        {
            var page = new ZXingScannerPage();
            var read = new TaskCompletionSource<Result>();
            page.OnScanResult += result => read.TrySetResult(result);
            var navigation = Application.Current.MainPage.Navigation;
            await navigation.PushAsync(page);
            var code = await read.Task;
            await navigation.PopAsync();
            return code;
        }
    }
}
