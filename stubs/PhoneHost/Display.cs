// Stands in for the phone's display: reads the page on top and lists, in screen order, what a
// user would see on it (title, tabs, toolbar, labels, entries, buttons, switches, list items,
// images, open alerts), each with the element behind it so that input can find it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Xamarin.Forms;

namespace PhoneHost
{
    /// <summary>One line of the screen (Line null: not printed, only found by name), or one part of a list item.</summary>
    sealed class Shown
    {
        public object Target;     // the element, tab page, toolbar item or alert behind it
        public string Name;       // x:Name
        public string Alias;      // the method handling a tap on its own tap gesture (Search_Tapped)
        public string Text;       // what is visible
        public string Line;       // how it is printed
        public List<Shown> Parts; // the parts of a list item
    }

    static class Display
    {
        /// <summary>The pages shown, from the outermost (modal page or MainPage) to the innermost.</summary>
        public static List<Page> ShownPages(Application app)
        {
            var pages = new List<Page>();
            Page page = app?.MainPage == null ? null : app.MainPage.Navigation.ModalStack.LastOrDefault() ?? app.MainPage;
            while (page != null)
            {
                pages.Add(page);
                page = page is IPageContainer<Page> container ? container.CurrentPage
                    : page is FlyoutPage flyout ? (flyout.IsPresented ? flyout.Flyout : flyout.Detail)
                    : null;
            }
            return pages;
        }

        public static List<Shown> Read(Application app, IEnumerable<Shown> alerts, out string header)
        {
            var lines = new List<Shown>();
            var pages = ShownPages(app);
            header = "== " + string.Join(" / ", pages.Select(p => p.Title).Where(t => !string.IsNullOrEmpty(t)).Distinct().DefaultIfEmpty("(no title)"))
                + (app?.MainPage?.Navigation.ModalStack.Count > 0 ? " (modal)" : "")
                + (pages.Any(p => p.IsBusy) ? " (busy)" : "") + " ==";
            foreach (var tabs in pages.OfType<TabbedPage>())
                foreach (var tab in tabs.Children)
                    lines.Add(new Shown { Target = tab, Name = tab.StyleId, Text = tab.Title, Line = "tab [" + tab.Title + "]" + (tab == tabs.CurrentPage ? " (current)" : "") });
            foreach (var page in pages)
                foreach (var item in page.ToolbarItems)
                    lines.Add(new Shown { Target = item, Name = item.StyleId, Text = item.Text, Line = "toolbar [" + Or(item.Text, Source(item.IconImageSource)) + "]" + NameOf(item) + (item.IsEnabled ? "" : " (disabled)") });
            if (pages.LastOrDefault() is ContentPage top && top.Content != null)
                Walk(top.Content, lines, false);
            lines.AddRange(alerts);
            return lines;
        }

        public static string Print(string header, List<Shown> lines)
        {
            var text = new StringBuilder(header).Append('\n');
            foreach (var line in lines.Where(l => l.Line != null))
                text.Append(line.Line).Append('\n');
            return text.ToString();
        }

        /// <summary>Every line and list-item part, in screen order.</summary>
        public static IEnumerable<Shown> All(IEnumerable<Shown> lines)
        {
            foreach (var line in lines)
            {
                yield return line;
                if (line.Parts != null)
                    foreach (var part in All(line.Parts)) yield return part;
            }
        }

        /// <summary>The elements shown inside element (a ScrollView keeps its content out of its logical children).</summary>
        public static List<Element> Children(Element element) =>
            element is ScrollView scroll ? (scroll.Content == null ? new List<Element>() : new List<Element> { scroll.Content })
            : ((IElementController)element).LogicalChildren.ToList();

        // Images inside a list item (a tile's photo and icons) are left out unless tapping them does something.
        static void Walk(Element element, List<Shown> into, bool inItem)
        {
            if (element is VisualElement visual && !visual.IsVisible) return;
            var alias = TapHandler(element);
            var unnamedAlias = alias != null && string.IsNullOrEmpty(element.StyleId) ? "  (tap " + alias + ")" : "";
            void Add(string text, string line) =>
                into.Add(new Shown { Target = element, Name = element.StyleId, Alias = alias, Text = text, Line = line + NameOf(element) });
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                    if (string.IsNullOrWhiteSpace(text)) return;
                    // A label of icon-font glyphs only is an icon: shown when named or tappable.
                    if (!text.Trim().All(IsGlyph)) Add(text, Glyphs(text));
                    else if (!string.IsNullOrEmpty(element.StyleId) || alias != null) Add(text, "icon " + Glyphs(text.Trim()) + unnamedAlias);
                    return;
                case Button button:
                    Add(Or(button.Text, Source(button.ImageSource)), "[" + Or(button.Text, Source(button.ImageSource)) + "]" + (button.IsEnabled ? "" : " (disabled)"));
                    return;
                case ImageButton imageButton:
                    Add(Source(imageButton.Source), "[" + Source(imageButton.Source) + "]" + (imageButton.IsEnabled ? "" : " (disabled)"));
                    return;
                case SearchBar search:
                    Add(search.Text, "search \"" + search.Text + "\"" + Placeholder(search.Text, search.Placeholder));
                    return;
                case Entry entry:
                    var typed = entry.IsPassword ? new string('•', entry.Text?.Length ?? 0) : entry.Text;
                    Add(entry.Text, "entry \"" + typed + "\"" + Placeholder(entry.Text, entry.Placeholder) + (entry.IsEnabled && !entry.IsReadOnly ? "" : " (read-only)"));
                    return;
                case Editor editor:
                    Add(editor.Text, "editor \"" + editor.Text + "\"" + Placeholder(editor.Text, editor.Placeholder));
                    return;
                case Xamarin.Forms.Switch toggle:
                    Add(null, "switch " + (toggle.IsToggled ? "on" : "off"));
                    return;
                case CheckBox check:
                    Add(null, "check " + (check.IsChecked ? "[x]" : "[ ]"));
                    return;
                case RadioButton radio:
                    Add(radio.Content?.ToString(), "radio " + (radio.IsChecked ? "(o) " : "( ) ") + radio.Content);
                    return;
                case ActivityIndicator spinner:
                    if (spinner.IsRunning) Add(null, "(busy)");
                    return;
                case WebView web:
                    Add(null, "web " + (web.Source is UrlWebViewSource url ? url.Url : web.Source is HtmlWebViewSource html ? "(html " + html.Html?.Length + " chars)" : "(empty)"));
                    return;
                case ListView list:
                    if (list.Header is View header) Walk(header, into, inItem);
                    foreach (var cell in Cells(list))
                        AddItem(cell, into);
                    if (list.Footer is View footer) Walk(footer, into, inItem);
                    return;
            }
            // Image, and views of other libraries that show an image through a Source property.
            var property = element.GetType().GetProperties().FirstOrDefault(p => p.Name == "Source" && typeof(ImageSource).IsAssignableFrom(p.PropertyType));
            if (property != null)
            {
                if (property.GetValue(element) is ImageSource source && (!inItem || alias != null))
                    Add(Source(source), "image " + Source(source) + unnamedAlias);
                return;
            }
            // A named or tappable container is not printed, but input finds it by its name.
            if (!string.IsNullOrEmpty(element.StyleId) || alias != null)
                into.Add(new Shown { Target = element, Name = element.StyleId, Alias = alias });
            int first = into.Count, columns = 0;
            foreach (var child in Children(element))
            {
                // A child bound to an item of its own is an item of a list (a bindable layout or a list control);
                // a ListView bound to its own list still shows its rows.
                if (element is Layout && child is View && !(child is ListView) && child.BindingContext != null && !ReferenceEquals(child.BindingContext, element.BindingContext))
                {
                    AddItem(child, into);
                    columns = Math.Max(columns, Grid.GetColumn(child) + 1);
                }
                else
                    Walk(child, into, inItem);
            }
            // Items laid out side by side (a list's grid layout) are marked with their column count.
            if (columns > 1) into.Insert(first, new Shown { Line = "(" + columns + " columns)" });
        }

        static void AddItem(Element item, List<Shown> into)
        {
            if (item is VisualElement visual && !visual.IsVisible) return;
            var parts = new List<Shown>();
            if (item is ViewCell viewCell && viewCell.View != null) Walk(viewCell.View, parts, true);
            else if (item is TextCell textCell)
                foreach (var text in new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrEmpty(t)))
                    parts.Add(new Shown { Target = item, Text = text, Line = text });
            else if (!(item is Cell)) Walk(item, parts, true);
            // An item that is only an image (a carousel's photo) shows its image.
            if (!(item is Cell) && !All(parts).Any(p => p.Line != null)) Walk(item, parts, false);
            var shown = All(parts).Where(p => p.Parts == null && p.Line != null).Select(p => p.Line).ToList();
            if (shown.Count > 0)
                into.Add(new Shown { Target = item, Name = item.StyleId, Parts = parts, Line = "- " + string.Join(" | ", shown) });
        }

        /// <summary>The ListView's rows, made from its ItemTemplate as the list would show them.</summary>
        public static IEnumerable<Cell> Cells(ListView list)
        {
            var rows = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (int i = 0; i < rows.Count; i++)
            {
                yield return rows[i];
                if (!list.IsGroupingEnabled) continue;
                var group = rows.GetGroup(i);
                for (int j = 0; j < group.Count; j++) yield return group[j];
            }
        }

        static string Source(ImageSource source)
        {
            switch (source)
            {
                case null: return "";
                case FileImageSource file: return file.File;
                case UriImageSource uri: return uri.Uri?.ToString();
                case FontImageSource font: return "icon " + Glyphs(font.Glyph ?? "");
                default: return "(" + source.GetType().Name + ")";
            }
        }

        /// <summary>The name of the method handling a tap on the element's own TapGestureRecognizer.</summary>
        static string TapHandler(Element element)
        {
            var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            if (tap == null) return null;
            var handler = typeof(TapGestureRecognizer).GetField("Tapped", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(tap) as Delegate;
            return handler?.GetInvocationList().Select(d => d.Method.Name).FirstOrDefault(n => !n.StartsWith("<"));
        }

        // Icon fonts put their glyphs in the private use area, which a terminal can't show.
        static bool IsGlyph(char c) => c >= '\uE000' && c <= '\uF8FF';

        static string Glyphs(string text) => string.Concat(text.Select(c => IsGlyph(c) ? "U+" + ((int)c).ToString("X4") : c.ToString()));

        static string Or(string a, string b) => string.IsNullOrEmpty(a) ? b : a;

        static string Placeholder(string text, string placeholder) => string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(placeholder) ? " (" + placeholder + ")" : "";

        static string NameOf(Element element) => string.IsNullOrEmpty(element.StyleId) ? "" : "  #" + element.StyleId;
    }
}
