// Stands in for the phone that runs the Xamarin.Forms app: sets up the platform (services, system
// resources, the platform projects' DependencyService implementations), runs the app on one main
// thread, shows the page on top as text and takes a user's input lines.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using BookStore.Contracts.Services.General;
using Plugin.Connectivity;
using Plugin.FirebasePushNotification;
using Plugin.HybridWebView.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZXing.Net.Mobile.Forms;

namespace PhoneHost
{
    public sealed class Phone : IDisposable
    {
        public const string Help =
@"Input lines:
  tap <name or text>    tap the first element on screen with that x:Name or visible text
                        (button, toolbar item, tab, list item, or a view with a tap gesture;
                        an icon with no name by the handler shown beside it: tap Search_Tapped)
  type <name> <text>    type text into the entry/editor/search bar named so, then press enter
  answer <button>       answer the open alert or action sheet with that button
  back                  the phone's back button
  online | offline      switch the phone's connection
  scan <code>           the open barcode scanner reads the code
  push <key=value ...>  open a push notification with that data
  call <name> <arg>     the web page's script calls the app's callback with arg
  quit                  close the app
After each line the phone waits until the app is idle and prints the page on top.";

        static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(150), Soon = TimeSpan.FromMilliseconds(500), LongQuiet = TimeSpan.FromSeconds(5), MaxWait = TimeSpan.FromSeconds(30);

        readonly List<Shown> alerts = new List<Shown>();
        readonly StringBuilder printed = new StringBuilder();
        MainLoop loop;
        HttpCalls http;
        TextWriter console;
        List<Page> shownPages = new List<Page>();
        VisualElement focused;

        /// <summary>The address of the app's server: sets the app's server setting to it.</summary>
        public static void UseServer(string url)
        {
            url = url.TrimEnd('/');
            BookStore.Constants.ApiConstants.BaseWCFUrl = url + "/Api/";
            BookStore.Constants.ApiConstants.GetLatestBooksURL = url + "/books/index";
        }

        /// <summary>True once the app has been closed (quit, or the platform quit it).</summary>
        public bool Closed { get; private set; }

        /// <summary>What the phone printed (toasts, SMS, links opened, crashes...) during the last input.</summary>
        public string Printed { get { lock (printed) return printed.ToString(); } }

        /// <summary>Sets up the phone, starts the app that createApp makes and returns its first screen.</summary>
        public string Start(Func<Application> createApp)
        {
            console = Console.Out;
            Console.SetOut(new Recorder(console, printed));
            loop = new MainLoop { AfterWork = Settle, Unhandled = e => Report("crash", e.ToString()) };
            http = new HttpCalls(loop.Touch);
            Ticker.SetDefault(null);
            Device.PlatformServices = new PlatformServices(loop, uri => Report("open", uri), () => loop.Post(Close));
            Device.Info = new PhoneScreen();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.RegisterSingleton<IPhoneAuth>(new PhoneAuth(text => Report("sms", text)));
            DependencyService.RegisterSingleton<IMessage>(new Message(text => Report("toast", text)));
            DependencyService.RegisterSingleton<IWhatsapp>(new Whatsapp(text => Report("whatsapp", text)));
            DependencyService.RegisterSingleton<IDeviceData>(new DeviceDataService());
            DependencyService.RegisterSingleton<IFirebaseAnalytics>(new FirebaseAnalytics(text => Report("analytics", text)));
            // Alerts and action sheets are only kept as text lines here; no dialog is drawn, and
            // each stays open until an answer input line sets its result, while a real platform
            // subscribes to these same messages to show native dialogs.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => alerts.Add(new Shown
            {
                Target = alert,
                Text = alert.Title,
                Line = "ALERT " + alert.Title + ": " + alert.Message + "  " + string.Concat(new[] { alert.Accept, alert.Cancel }.Where(b => b != null).Select(b => "[" + b + "]")),
            }));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, sheet) => alerts.Add(new Shown
            {
                Target = sheet,
                Text = sheet.Title,
                Line = "CHOOSE " + sheet.Title + ":  " + string.Concat(sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null).Select(b => "[" + b + "]")),
            }));
            return Step(() =>
            {
                var app = createApp();
                app.SendStart();
                return null;
            });
        }

        /// <summary>Takes one input line (see Help), waits until the app is idle and returns the new screen.</summary>
        public string Do(string inputLine)
        {
            var line = (inputLine ?? "").Trim();
            int space = line.IndexOf(' ');
            var command = space < 0 ? line : line.Substring(0, space);
            var argument = space < 0 ? "" : line.Substring(space + 1).Trim();
            if (Closed) return "(the app is closed)\n";
            return Step(() => Input(command.ToLowerInvariant(), argument));
        }

        /// <summary>The page on top as text.</summary>
        public string Screen() => loop.Invoke(() =>
        {
            if (Closed) return "(the app is closed)\n";
            var lines = ReadScreen(out var header);
            return Display.Print(header, lines);
        });

        /// <summary>Runs f on the phone's main thread (where the app's objects live) and returns its result.</summary>
        public T Invoke<T>(Func<T> f) => loop.Invoke(f);

        public void Dispose()
        {
            if (loop == null) return;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            loop.Stop();
            http.Dispose();
            Console.SetOut(console);
            loop = null;
        }

        string Step(Func<string> input)
        {
            lock (printed) printed.Clear();
            string said;
            try { said = loop.Invoke(input); }
            catch (Exception e) { Report("crash", e.ToString()); said = null; }
            WaitIdle();
            return (said == null ? "" : said + "\n") + Screen();
        }

        void WaitIdle()
        {
            var waited = Stopwatch.StartNew();
            // While an alert is open, the app is most likely awaiting the user, so the short quiet
            // period applies even when an async void method is pending. Unlike a phone, which
            // never waits for the app, this gives up after MaxWait (30 s) and prints whatever
            // screen there is.
            while (!loop.IsIdle(http.Open, Quiet, Soon, alerts.Count > 0 ? Quiet : LongQuiet) && waited.Elapsed < MaxWait)
                Thread.Sleep(10);
        }

        void Report(string kind, string text) => Console.WriteLine("[" + kind + "] " + text);

        List<Shown> ReadScreen(out string header) => Display.Read(Application.Current, alerts, out header);

        // Runs on the main loop after every piece of work, as the platform does when pages change:
        // pages that left the screen get Disappearing, pages that came on it get Appearing (and are
        // enabled, so that their pending alerts show).
        void Settle()
        {
            if (Closed) return;
            var now = Display.ShownPages(Application.Current);
            if (now.SequenceEqual(shownPages)) return;
            var before = shownPages;
            shownPages = now;
            foreach (var page in before.AsEnumerable().Reverse().Where(p => !now.Contains(p)))
                page.SendDisappearing();
            foreach (var page in now)
                page.IsPlatformEnabled = true;
            foreach (var page in now)
                page.SendAppearing();
        }

        string Input(string command, string argument)
        {
            switch (command)
            {
                case "": return null;
                case "answer": return Answer(argument);
                // Quitting only sends Sleep and marks the app closed; the main loop keeps running
                // until Dispose, and Do refuses every later input line.
                case "quit": Close(); return null;
                case "online": CrossConnectivity.Current.IsConnected = true; return "(online)";
                case "offline": CrossConnectivity.Current.IsConnected = false; return "(offline)";
                case "push":
                    var data = new Dictionary<string, object>();
                    foreach (var pair in argument.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                    {
                        int eq = pair.IndexOf('=');
                        if (eq <= 0) return "push takes key=value pairs";
                        data[pair.Substring(0, eq)] = pair.Substring(eq + 1);
                    }
                    CrossFirebasePushNotification.Current.OpenNotification(data);
                    return null;
            }
            if (alerts.Count > 0) return "an alert is open: answer it first";
            switch (command)
            {
                case "tap": return Tap(argument);
                case "type":
                    int space = argument.IndexOf(' ');
                    return Type(space < 0 ? argument : argument.Substring(0, space), space < 0 ? "" : argument.Substring(space + 1));
                case "back": return Back();
                case "scan":
                    var scanner = shownPages.OfType<ZXingScannerPage>().LastOrDefault();
                    if (scanner == null) return "no barcode scanner is open";
                    scanner.Scan(argument);
                    return null;
                case "call":
                    int gap = argument.IndexOf(' ');
                    var web = shownPages.Count == 0 ? null : Descendants(shownPages.Last()).OfType<HybridWebViewControl>().FirstOrDefault();
                    if (web == null) return "no web page is open";
                    if (!web.CallLocalCallback(gap < 0 ? argument : argument.Substring(0, gap), gap < 0 ? "" : argument.Substring(gap + 1)))
                        return "the web page has no callback " + (gap < 0 ? argument : argument.Substring(0, gap));
                    return null;
            }
            return "unknown input: " + command + "\n" + Help;
        }

        Shown Find(Func<Shown, bool> match) => Display.All(ReadScreen(out _)).FirstOrDefault(match);

        Shown FindByNameOrText(string what) =>
            Find(s => s.Name == what || s.Text == what || s.Alias == what)
            ?? Find(s => new[] { s.Name, s.Text, s.Alias }.Any(n => string.Equals(n, what, StringComparison.OrdinalIgnoreCase)));

        string Tap(string what)
        {
            var shown = FindByNameOrText(what);
            if (shown == null) return "nothing on screen is named or reads \"" + what + "\"";
            Unfocus();
            switch (shown.Target)
            {
                case Page tab:
                    ((TabbedPage)tab.Parent).CurrentPage = tab;
                    return null;
                case ToolbarItem item:
                    if (!item.IsEnabled) return what + " is disabled";
                    ((IMenuItemController)item).Activate();
                    return null;
            }
            for (var element = shown.Target as Element; element != null && !(element is Page); element = element.Parent)
            {
                // A disabled label or image with no tap of its own passes the tap on to its parent, as on the phone.
                bool passive = (element is Label || element is Image) && ((View)element).GestureRecognizers.Count == 0;
                if (element is VisualElement visual && !visual.IsEnabled && !passive) return what + " is disabled";
                switch (element)
                {
                    // Taps are simulated by raising the element's outcome directly (Clicked, a
                    // toggle, a row tap, a tap gesture) with no touch down or up, so a button's
                    // Pressed and Released are never raised.
                    case Button button: button.SendClicked(); return null;
                    case ImageButton imageButton: imageButton.SendClicked(); return null;
                    case CheckBox check: check.IsChecked = !check.IsChecked; return null;
                    case Xamarin.Forms.Switch toggle: toggle.IsToggled = !toggle.IsToggled; return null;
                    case RadioButton radio: radio.IsChecked = true; return null;
                    case InputView input: Focus(input); return null;
                    case Cell cell when cell.Parent is ListView list:
                        list.NotifyRowTapped(((ITemplatedItemsView<Cell>)list).TemplatedItems.GetGlobalIndexOfItem(cell.BindingContext), cell);
                        return null;
                }
                if (element is View view)
                {
                    var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    if (tap != null)
                    {
                        tap.SendTapped(view);
                        return null;
                    }
                }
            }
            return "(tapping " + what + " does nothing)";
        }

        string Type(string name, string text)
        {
            var shown = Find(s => s.Name == name && s.Target is Element)
                ?? Find(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase) && s.Target is Element);
            var target = shown == null ? null
                : shown.Target as InputView ?? Descendants((Element)shown.Target).OfType<InputView>().FirstOrDefault();
            if (target == null) return "no entry on screen is named " + name;
            if (!target.IsEnabled || target.IsReadOnly) return name + " is read-only";
            Unfocus();
            Focus(target);
            // The whole text arrives in one change, so the app sees a single TextChanged rather
            // than one per keystroke as from a phone keyboard; Completed, or the search button,
            // always follows.
            target.SetValueFromRenderer(InputView.TextProperty, text);
            switch (target)
            {
                case Entry entry: entry.SendCompleted(); break;
                case Editor editor: editor.SendCompleted(); break;
                case SearchBar search: ((ISearchBarController)search).OnSearchButtonPressed(); break;
            }
            Unfocus();
            return null;
        }

        string Answer(string button)
        {
            for (int i = alerts.Count - 1; i >= 0; i--)
            {
                var open = alerts[i];
                if (open.Target is AlertArguments alert && (Same(alert.Accept, button) || Same(alert.Cancel, button)))
                {
                    alerts.RemoveAt(i);
                    alert.SetResult(Same(alert.Accept, button));
                    return null;
                }
                if (open.Target is ActionSheetArguments sheet)
                {
                    var chosen = sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).FirstOrDefault(b => Same(b, button));
                    if (chosen == null) continue;
                    alerts.RemoveAt(i);
                    sheet.SetResult(chosen);
                    return null;
                }
            }
            return alerts.Count == 0 ? "no alert is open" : "the open alert has no button " + button;
        }

        string Back()
        {
            Unfocus();
            var main = Application.Current.MainPage;
            var modal = main.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                // As with Android's back button, an unhandled back on a modal page pops it; the
                // pop is not awaited here, and the idle wait after the input line lets it finish.
                if (!modal.SendBackButtonPressed()) main.Navigation.PopModalAsync();
                return null;
            }
            // Unlike Android, where back on the root page leaves the app, only a message comes
            // back: Closed stays false and the app gets no Sleep.
            if (!main.SendBackButtonPressed()) return "(back on the first page: the phone leaves the app)";
            return null;
        }

        void Focus(VisualElement element)
        {
            focused = element;
            element.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
        }

        void Unfocus()
        {
            focused?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            focused = null;
        }

        void Close()
        {
            if (Closed) return;
            // Only Sleep is sent, as when a phone sends the app to the background; nothing is torn
            // down and the app is never resumed.
            Application.Current?.SendSleep();
            Closed = true;
        }

        static bool Same(string a, string b) => a != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

        static IEnumerable<Element> Descendants(Element element)
        {
            foreach (var child in Display.Children(element))
            {
                yield return child;
                foreach (var below in Descendants(child)) yield return below;
            }
        }

        /// <summary>Counts the HTTP calls in flight (the phone is not idle while one is open).</summary>
        sealed class HttpCalls : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>, IDisposable
        {
            readonly IDisposable all;
            readonly List<IDisposable> subscriptions = new List<IDisposable>();
            readonly Action changed;
            int open;

            public HttpCalls(Action changed)
            {
                this.changed = changed;
                all = DiagnosticListener.AllListeners.Subscribe(this);
            }

            public int Open => Volatile.Read(ref open);

            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    lock (subscriptions) subscriptions.Add(listener.Subscribe(this));
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                // Only requests reported by HttpClient's diagnostic listener are counted, so
                // traffic made another way does not keep the phone from looking idle.
                if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref open);
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref open);
                else return;
                changed();
            }

            public void OnCompleted() { }

            public void OnError(Exception error) { }

            public void Dispose()
            {
                all.Dispose();
                lock (subscriptions) subscriptions.ForEach(s => s.Dispose());
            }
        }

        /// <summary>Passes the console's output on and keeps a copy of it for Printed.</summary>
        sealed class Recorder : TextWriter
        {
            readonly TextWriter inner;
            readonly StringBuilder copy;

            public Recorder(TextWriter inner, StringBuilder copy) { this.inner = inner; this.copy = copy; }

            public override Encoding Encoding => inner.Encoding;

            public override void Write(char value)
            {
                lock (copy) copy.Append(value);
                inner.Write(value);
            }

            public override void Write(string value)
            {
                lock (copy) copy.Append(value);
                inner.Write(value);
            }

            public override void Flush() => inner.Flush();
        }
    }
}
