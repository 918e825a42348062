// Stand-in for Plugin.HybridWebView (the HybridWebViewControl web view), which no registry here serves.
// It fetches its Source over HTTP and shows the page as text; a script call in a link or handler is
// shown as "[name(arg)]". The page's script reaches the app's local callbacks through CallLocalCallback.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Plugin.HybridWebView.Shared
{
    public enum WebViewContentType { Internet }

    public class HybridWebViewControl : ContentView
    {
        static readonly HttpClient http = new HttpClient();
        readonly Dictionary<string, Action<string>> callbacks = new Dictionary<string, Action<string>>();
        readonly Label page = new Label();
        string source;

        public HybridWebViewControl()
        {
            Content = page;
        }

        public event EventHandler<string> OnNavigationCompleted;
        public event EventHandler<int> OnNavigationError;

        public WebViewContentType ContentType { get; set; }

        // The page is fetched on the next turn of the main loop.
        public string Source
        {
            get => source;
            set
            {
                source = value;
                Device.BeginInvokeOnMainThread(Load);
            }
        }

        public void AddLocalCallback(string name, Action<string> callback) => callbacks[name] = callback;

        // What the page's script does when it calls a local callback: runs the one registered under
        // name with data. Returns false when none is registered under that name.
        public bool CallLocalCallback(string name, string data)
        {
            if (!callbacks.TryGetValue(name, out var callback)) return false;
            callback(data);
            return true;
        }

        async void Load()
        {
            var url = source;
            if (string.IsNullOrEmpty(url)) return;
            try
            {
                using (var response = await http.GetAsync(url))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        OnNavigationError?.Invoke(this, (int)response.StatusCode);
                        return;
                    }
                    page.Text = ToText(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception)
            {
                // No answer at all (bad address, server down, no network): there is no HTTP status.
                OnNavigationError?.Invoke(this, 0);
                return;
            }
            OnNavigationCompleted?.Invoke(this, url);
        }

        static string ToText(string html)
        {
            html = Regex.Replace(html, @"<(script|style|head)\b.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"<[^>]*?\s(?:on\w+|href)\s*=\s*([""'])(?:javascript:)?\s*(\w+\(.*?\))\s*;?\1[^>]*>", "[$2] ", RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"<(br|/p|/div|/li|/tr|/h\d)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            html = WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", ""));
            var lines = new List<string>();
            foreach (var line in html.Split('\n'))
                if (line.Trim().Length > 0) lines.Add(Regex.Replace(line.Trim(), @"\s+", " "));
            return string.Join("\n", lines);
        }
    }
}
