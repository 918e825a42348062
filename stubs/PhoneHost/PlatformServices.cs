// Stands in for the Xamarin.Forms Android platform (what Forms.Init sets up on a phone): the
// platform services, the system resources, the screen's device info and the animation ticker,
// all running on the host's main loop.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    sealed class PlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly MainLoop loop;
        readonly Action<string> report;
        readonly Action quit;

        public PlatformServices(MainLoop loop, Action<string> report, Action quit)
        {
            this.loop = loop;
            this.report = report;
            this.quit = quit;
        }

        public bool IsInvokeRequired => !loop.IsMainThread;

        /// <summary>
        /// Always Light here, while on Android Xamarin.Forms follows the phone's dark or light
        /// theme setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => loop.Post(action);

        public Ticker CreateTicker() => new LoopTicker(loop);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return Convert.ToHexString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        }

        // Android's sizes in dp for the named font sizes.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default here, while Android looks up its named platform colours.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore();

        /// <summary>
        /// Prints the address instead of opening it in another app, as Android does.
        /// </summary>
        public void OpenUriAction(Uri uri) => report(uri.ToString());

        public void StartTimer(TimeSpan interval, Func<bool> callback) => loop.StartTimer(interval, callback);

        public void QuitApplication() => quit();

        // Nothing is drawn, so every view measures as empty.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
    }

    /// <summary>The app's own storage (Xamarin.Forms caches downloaded images there): a folder under the temp folder.</summary>
    sealed class AppStore : IIsolatedStorageFile
    {
        static readonly string root = Path.Combine(Path.GetTempPath(), "PhoneHost", "store");

        static string Full(string path) => Path.Combine(root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }

    /// <summary>Drives Xamarin.Forms animations at about 60 frames a second on the main loop.</summary>
    sealed class LoopTicker : Ticker
    {
        readonly MainLoop loop;
        bool running;

        public LoopTicker(MainLoop loop) { this.loop = loop; }

        protected override void EnableTimer()
        {
            running = true;
            loop.StartTimer(TimeSpan.FromMilliseconds(16), () => { if (running) SendSignals(); return running; });
        }

        protected override void DisableTimer() => running = false;
    }

    sealed class SystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// Empty here, while Android fills it with the Device.Styles text styles, so resources
        /// looked up by those keys are not found.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>A portrait phone screen of 1080 x 1920 pixels at 3 pixels per unit.</summary>
    sealed class PhoneScreen : DeviceInfo
    {
        /// <summary>
        /// A fixed screen here, while the real device info reports the phone's own display size and
        /// density.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }
}
