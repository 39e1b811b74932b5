// Stands in for the phone's screen and touch (the Android renderers): after each command it lets the app settle,
// does the renderers' part (pages appear and disappear, web views load their source, list rows appear as they
// scroll in), then prints the top alert, popup or page as text, one element a line; each element a user could
// touch gets a number [N] that the commands use: tap N, type N TEXT, pick N VALUE, swipe N DIR, go N URL,
// more N, back, wait SECONDS, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;
using XamForms.Controls;
using Calendar = XamForms.Controls.Calendar;

namespace Platform
{
    public class TextScreen
    {
        /// <summary>
        /// A phone shows as many rows as fit the list's height as the user scrolls; here a fixed
        /// count of rows is printed, and more N moves on by the same count.
        /// </summary>
        const int RowsShown = 20;

        /// <summary>How long a command may keep the app busy before the screen is printed anyway.</summary>
        public static TimeSpan MaxWait { get; set; } = TimeSpan.FromSeconds(30);

        static readonly Dictionary<Type, Func<View, string>> printers = new Dictionary<Type, Func<View, string>>();

        readonly MainLoop loop;
        readonly List<object> alerts = new List<object>();
        readonly List<Target> targets = new List<Target>();
        readonly ConditionalWeakTable<ListView, StrongBox<int>> listOffsets = new ConditionalWeakTable<ListView, StrongBox<int>>();
        readonly ConditionalWeakTable<ListView, Tuple<object, HashSet<object>>> appeared = new ConditionalWeakTable<ListView, Tuple<object, HashSet<object>>>();
        readonly ConditionalWeakTable<WebView, WebViewSource> loaded = new ConditionalWeakTable<WebView, WebViewSource>();
        List<string> lines = new List<string>();
        List<(int number, int first, int last)> blocks = new List<(int, int, int)>();
        Page shownRoot, shownPage;
        string pending;
        int indent;
        bool rowsAppeared;

        /// <summary>A touchable thing on the printed screen: an element, or a list row, or an alert's button.</summary>
        class Target
        {
            public Element Element;
            public int Row;
            public Cell Cell;
            public object Item;
            public object Alert;
            public string Answer;
        }

        public TextScreen()
        {
            // A screen shows the app that is running: a second Init would drop that app's queued work.
            if (Phone.Loop == null)
                Phone.Init();
            loop = Phone.Loop;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => loop.Invoke(() => alerts.Add(args)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => loop.Invoke(() => alerts.Add(args)));
        }

        /// <summary>Prints a view type the screen doesn't know (e.g. a video player) with the given text.</summary>
        public static void RegisterPrinter<T>(Func<T, string> print) where T : View
        {
            lock (printers)
                printers[typeof(T)] = v => print((T)v);
        }

        /// <summary>Lets the app settle and returns the first screen.</summary>
        public string Start()
        {
            var screen = Settle();
            return Phone.TakePrinted() + screen;
        }

        /// <summary>Runs one command as a user would, lets the app settle, and returns what the phone printed and the
        /// screen (or only an error line for a command it can't do).</summary>
        public string Run(string command)
        {
            string error;
            try
            {
                error = Execute(command ?? "");
            }
            catch (TimeoutException e)
            {
                return Phone.TakePrinted() + "(" + e.Message + ")\n";
            }
            catch (Exception e)
            {
                Phone.Print("crash: " + e.GetType().Name + ": " + e.Message);
                error = null;
            }
            if (error != null)
                return Phone.TakePrinted() + error + "\n";
            var screen = Settle();
            return Phone.TakePrinted() + screen;
        }

        /// <summary>The number of the innermost touchable block on the last screen whose text holds the given text, or 0.</summary>
        public int NumberOf(string text)
        {
            int line = lines.FindIndex(l => l.Contains(text));
            if (line < 0)
                return 0;
            var block = blocks.Where(b => b.first <= line && b.last >= line).OrderBy(b => b.first).ThenBy(b => b.number).LastOrDefault();
            return block.number;
        }

        /// <summary>The host's part: reads commands from input until `quit` or its end, writing each screen to output.</summary>
        public void RunConsole(TextReader input, TextWriter output)
        {
            output.Write(Start());
            output.Flush();
            string line;
            while ((line = input.ReadLine()) != null && line.Trim() != "quit")
            {
                output.Write(Run(line));
                output.Flush();
            }
        }

        // ---- commands ----

        string Execute(string command)
        {
            var words = command.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return null;
            switch (words[0])
            {
                case "back":
                    return loop.Invoke(Back, MaxWait);
                case "wait":
                    if (words.Length < 2 || !double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) || seconds < 0)
                        return "usage: wait SECONDS";
                    Thread.Sleep(TimeSpan.FromSeconds(Math.Min(seconds, 3600)));
                    return null;
                case "quit":
                    return "bye";
                case "tap": case "type": case "pick": case "swipe": case "go": case "more":
                    if (words.Length < 2 || !int.TryParse(words[1], out var n) || n < 1 || n > targets.Count)
                        return "no such number: " + (words.Length < 2 ? "(none)" : words[1]);
                    if (words[0] != "tap" && words[0] != "more" && words[0] != "type" && words.Length < 3)
                        return "usage: " + words[0] + " N " + (words[0] == "swipe" ? "left|right|up|down" : words[0] == "go" ? "URL" : "VALUE");
                    var target = targets[n - 1];
                    var arg = words.Length > 2 ? words[2] : "";
                    return loop.Invoke(() => words[0] == "tap" ? Tap(target) : words[0] == "type" ? Type(target, arg)
                        : words[0] == "pick" ? Pick(target, arg) : words[0] == "swipe" ? Swipe(target, arg)
                        : words[0] == "go" ? Go(target, arg) : More(target), MaxWait);
                default:
                    return "unknown command: " + words[0] + " (tap N, type N TEXT, pick N VALUE, swipe N DIR, go N URL, more N, back, wait SECONDS, quit)";
            }
        }

        string Tap(Target t)
        {
            if (t.Alert != null)
                return Answer(t.Alert, t.Answer);
            if (t.Element is VisualElement v && !v.IsEnabled)
                return "disabled";
            switch (t.Element)
            {
                case ListView list:
                    if (t.Cell == null)
                        return "a list: more N shows its next rows";
                    list.NotifyRowTapped(t.Row, t.Cell);
                    return null;
                case CollectionView collection:
                    if (t.Item == null)
                        return "a list";
                    // SelectedItem is set on any tap, whatever the SelectionMode, while on a phone
                    // a tap selects nothing when SelectionMode is None.
                    collection.SelectedItem = t.Item;
                    return null;
                case Page tab:
                    ((TabbedPage)tab.Parent).CurrentPage = tab;
                    return null;
                // Only Clicked is raised here, where a phone's touch also raises Pressed and
                // Released around it, so handlers of those two events never run here.
                case Button button:
                    button.SendClicked();
                    return null;
                case ImageButton imageButton:
                    imageButton.SendClicked();
                    return null;
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    return null;
                case CheckBox box:
                    box.IsChecked = !box.IsChecked;
                    return null;
                // A phone opens a dialog to choose from; here the items are only printed with
                // their index, and nothing is selected until pick N VALUE.
                case Picker picker:
                    for (int i = 0; i < picker.Items.Count; i++)
                        Phone.Print("  " + i + ": " + picker.Items[i]);
                    return null;
            }
            var view = (View)t.Element;
            var taps = TapsOf(view).ToList();
            if (taps.Count == 0)
                return view is InputView ? "type N TEXT types into it" : view is DatePicker || view is Calendar ? "pick N yyyy-MM-dd picks a date"
                    : view is WebView ? "go N URL follows a link" : "nothing to tap: " + view.GetType().Name;
            // Each tap recognizer fires on one tap, whatever its NumberOfTapsRequired, where a
            // phone waits for that many taps.
            foreach (var tap in taps)
                tap.SendTapped(view);
            return null;
        }

        string Type(Target t, string text)
        {
            switch (t.Element)
            {
                // The whole text is set at once and Completed follows at once, while a phone
                // changes the text key by key, raises Focused and Unfocused, and raises Completed
                // only on its done key.
                case Entry entry:
                    entry.Text = text;
                    entry.SendCompleted();
                    return null;
                case Editor editor:
                    editor.Text = text;
                    editor.SendCompleted();
                    return null;
                case SearchBar search:
                    search.Text = text;
                    search.OnSearchButtonPressed();
                    return null;
            }
            return "can't type into: " + t.Element.GetType().Name;
        }

        string Pick(Target t, string value)
        {
            switch (t.Element)
            {
                case Picker picker:
                    int index = int.TryParse(value, out var i) && i >= 0 && i < picker.Items.Count ? i
                        : picker.Items.ToList().FindIndex(s => string.Equals(s, value, StringComparison.OrdinalIgnoreCase));
                    if (index < 0)
                        return "no such item: " + value;
                    picker.SelectedIndex = index;
                    return null;
                case DatePicker datePicker:
                    if (!TryDate(value, out var date))
                        return "date as yyyy-MM-dd: " + value;
                    datePicker.Date = date;
                    return null;
                case Calendar calendar:
                    if (!TryDate(value, out date))
                        return "date as yyyy-MM-dd: " + value;
                    return calendar.ClickDate(date) ? null : "not selectable: " + value;
            }
            return "can't pick on: " + t.Element.GetType().Name;
        }

        static bool TryDate(string value, out DateTime date) =>
            DateTime.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);

        string Swipe(Target t, string direction)
        {
            if (!Enum.TryParse<SwipeDirection>(direction, true, out var dir) || !(t.Element is View view))
                return "swipe N left|right|up|down";
            var swipes = view.GestureRecognizers.OfType<SwipeGestureRecognizer>().Where(s => (s.Direction & dir) != 0).ToList();
            if (swipes.Count == 0)
                return "nothing swipes " + direction + " here";
            foreach (var swipe in swipes)
                swipe.SendSwiped(view, dir);
            return null;
        }

        string Go(Target t, string url)
        {
            if (!(t.Element is WebView web))
                return "not a web view: " + t.Element.GetType().Name;
            Load(web, new UrlWebViewSource { Url = url }, true);
            return null;
        }

        string More(Target t)
        {
            if (!(t.Element is ListView list))
                return "not a list: " + t.Element.GetType().Name;
            var offset = listOffsets.GetOrCreateValue(list);
            if (offset.Value + RowsShown >= Templated(list).Count)
                return "end of list";
            offset.Value += RowsShown;
            return null;
        }

        /// <summary>The hardware back button: an alert is cancelled; the top popup, else the page, may handle it,
        /// else the popup closes or the navigation stack pops (NavigationPage does that itself).</summary>
        string Back()
        {
            if (alerts.Count > 0)
            {
                var alert = alerts[alerts.Count - 1];
                return Answer(alert, alert is ActionSheetArguments sheet ? sheet.Cancel : null);
            }
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
            {
                if (!popup.SendBackButtonPressed())
                    PopupNavigation.Instance.RemovePageAsync(popup);
                return null;
            }
            var root = Root();
            if (root == null)
                return "no app";
            if (!root.SendBackButtonPressed())
            {
                if (root.Navigation.ModalStack.Count > 0)
                    root.Navigation.PopModalAsync();
                else
                    Phone.Print("back: the app closes (nothing to go back to)");
            }
            return null;
        }

        string Answer(object alert, string answer)
        {
            alerts.Remove(alert);
            if (alert is AlertArguments a)
                a.SetResult(answer != null && answer == a.Accept);
            else
                ((ActionSheetArguments)alert).SetResult(answer);
            return null;
        }

        // ---- the renderers' part ----

        static Page Root()
        {
            var main = Application.Current?.MainPage;
            return main?.Navigation.ModalStack.LastOrDefault() ?? main;
        }

        static Page Shown(Page page)
        {
            switch (page)
            {
                case NavigationPage nav: return Shown(nav.CurrentPage);
                case TabbedPage tabs: return tabs.CurrentPage == null ? tabs : Shown(tabs.CurrentPage);
                case CarouselPage carousel: return carousel.CurrentPage == null ? carousel : Shown(carousel.CurrentPage);
                case FlyoutPage flyout: return Shown(flyout.IsPresented ? flyout.Flyout : flyout.Detail);
                default: return page;
            }
        }

        /// <summary>Sends Appearing/Disappearing as the shown page changes and loads web views whose source changed;
        /// true if it did anything (then the app is let settle again).</summary>
        bool Render()
        {
            var root = Root();
            var page = Shown(root);
            if (root != shownRoot)
            {
                shownRoot?.SendDisappearing();
                shownRoot = root;
                shownPage = page;
                Enable(root);
                root?.SendAppearing();
                return true;
            }
            if (page != shownPage)
            {
                shownPage?.SendDisappearing();
                shownPage = page;
                Enable(page);
                page?.SendAppearing();
                return true;
            }
            Element top = (Element)PopupNavigation.Instance.PopupStack.LastOrDefault() ?? page;
            foreach (var popup in PopupNavigation.Instance.PopupStack)
                Enable(popup);
            var web = top == null ? null : Visible(top).OfType<WebView>().FirstOrDefault(w => w.Source != null && (!loaded.TryGetValue(w, out var s) || s != w.Source));
            if (web == null)
                return false;
            Load(web, web.Source, false);
            return true;
        }

        /// <summary>A page shown on a phone has its renderer: alerts asked for before then are sent now.</summary>
        static void Enable(Page page)
        {
            for (Element e = page; e is Page p; e = e.Parent)
                p.IsPlatformEnabled = true;
            if (page is IPageContainer<Page> container && container.CurrentPage != null)
                Enable(container.CurrentPage);
        }

        /// <summary>A web view loads a page: Navigating (which may cancel it), then the source and Navigated.</summary>
        void Load(WebView web, WebViewSource source, bool userLink)
        {
            var url = source is UrlWebViewSource u ? u.Url : (source as HtmlWebViewSource)?.BaseUrl ?? "about:blank";
            if (!userLink)
                loaded.AddOrUpdate(web, source);
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
            web.SendNavigating(navigating);
            if (navigating.Cancel)
                return;
            if (userLink)
            {
                var landed = Follow(url);
                if (landed != url)
                    source = new UrlWebViewSource { Url = url = landed };
                loaded.AddOrUpdate(web, source);
                web.Source = source;
            }
            // Navigated always reports success because the page is neither loaded nor rendered, so
            // a page that fails to load on a phone still looks loaded here and none of its scripts
            // run.
            web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, WebNavigationResult.Success));
        }

        static readonly System.Net.Http.HttpClient browser = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>Where a browser lands on following a link: an http(s) page is fetched and its server's redirects
        /// followed (e.g. a payment form's return URL); any other link, or one that can't be fetched, stays as it is.</summary>
        static string Follow(string url)
        {
            if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                return url;
            try
            {
                using (var reply = browser.Send(new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url)))
                    return reply.RequestMessage.RequestUri.AbsoluteUri == new Uri(url).AbsoluteUri ? url : reply.RequestMessage.RequestUri.AbsoluteUri;
            }
            catch (Exception e) when (e is System.Net.Http.HttpRequestException || e is System.Threading.Tasks.TaskCanceledException || e is UriFormatException)
            {
                return url;
            }
        }

        static IEnumerable<Element> Visible(Element e)
        {
            if (e is VisualElement v && !v.IsVisible)
                yield break;
            yield return e;
            if (e is ListView || e is Page && !(e is ContentPage))
                yield break;
            foreach (var child in e.LogicalChildren)
                foreach (var d in Visible(child))
                    yield return d;
        }

        string Settle()
        {
            var end = DateTime.UtcNow + MaxWait;
            string screen = null;
            try
            {
                for (int round = 0; round < 20; round++)
                {
                    var left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || !loop.WaitUntilIdle(left))
                    {
                        Phone.Print("(still busy after " + MaxWait.TotalSeconds + " s)");
                        break;
                    }
                    if (loop.Invoke(Render, MaxWait))
                        continue;
                    rowsAppeared = false;
                    screen = loop.Invoke(Print, MaxWait);
                    long ran = loop.WorkDone;
                    // Rows that appeared may have changed the page or started work (loading the next page of a
                    // list): print again after it.
                    if (!rowsAppeared && loop.WaitUntilIdle(TimeSpan.FromMilliseconds(200)) && loop.WorkDone == ran)
                        return screen;
                }
                return loop.Invoke(Print, TimeSpan.FromSeconds(5));
            }
            catch (TimeoutException e)
            {
                return "(" + e.Message + ")\n";
            }
        }

        // ---- printing ----

        string Print()
        {
            lines = new List<string>();
            blocks = new List<(int, int, int)>();
            targets.Clear();
            indent = 0;
            pending = null;
            if (alerts.Count > 0)
                PrintAlert(alerts[alerts.Count - 1]);
            else if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                var popup = PopupNavigation.Instance.PopupStack.Last();
                Line("== popup " + Name(popup) + " ==");
                Walk(popup.Content);
            }
            else
            {
                var page = Shown(Root());
                if (page == null)
                    Line("(no app)");
                else
                {
                    Line("== " + Name(page) + " ==");
                    if (page is TabbedPage || page.Parent is TabbedPage)
                        foreach (var tab in ((TabbedPage)(page as TabbedPage ?? page.Parent)).Children)
                            Numbered(new Target { Element = tab }, () => Line("tab: " + tab.Title + (tab == page ? " (shown)" : "")));
                    if (page is ContentPage content)
                        Walk(content.Content);
                }
            }
            return string.Join("\n", lines) + "\n";
        }

        static string Name(Page page) => page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : ": " + page.Title);

        void PrintAlert(object alert)
        {
            if (alert is AlertArguments a)
            {
                Line("== alert: " + a.Title + " ==");
                if (!string.IsNullOrEmpty(a.Message))
                    Line(a.Message);
                if (a.Accept != null)
                    Numbered(new Target { Alert = a, Answer = a.Accept }, () => Line(a.Accept));
                Numbered(new Target { Alert = a, Answer = a.Cancel }, () => Line(a.Cancel ?? "OK"));
                return;
            }
            var sheet = (ActionSheetArguments)alert;
            Line("== action sheet: " + sheet.Title + " ==");
            foreach (var button in (sheet.Buttons ?? Enumerable.Empty<string>()).Append(sheet.Destruction).Append(sheet.Cancel).Where(b => b != null))
                Numbered(new Target { Alert = sheet, Answer = button }, () => Line(button));
        }

        void Line(string text)
        {
            var pad = new string(' ', 2 * Math.Max(0, indent - (pending != null ? 1 : 0)));
            lines.Add(pad + pending + text);
            pending = null;
        }

        /// <summary>Prints a touchable block: its first line gets [N], the rest is indented under it.</summary>
        void Numbered(Target target, Action print)
        {
            targets.Add(target);
            int number = targets.Count, first = lines.Count;
            if (pending != null)
                Line("");
            pending = "[" + number + "] ";
            indent++;
            print();
            if (pending != null)
                Line("(tap)");
            indent--;
            blocks.Add((number, first, lines.Count - 1));
        }

        static IEnumerable<TapGestureRecognizer> TapsOf(View view)
        {
            var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>();
            if (view is Label label && label.FormattedText != null)
                taps = taps.Concat(label.FormattedText.Spans.SelectMany(s => s.GestureRecognizers.OfType<TapGestureRecognizer>()));
            return taps;
        }

        static bool Touchable(Element e) =>
            e is Button || e is ImageButton || e is InputView || e is Picker || e is DatePicker || e is Switch || e is CheckBox
            || e is WebView || e is Calendar || e is ListView || e is CollectionView
            || e is View v && (TapsOf(v).Any() || v.GestureRecognizers.OfType<SwipeGestureRecognizer>().Any());

        void Walk(Element e)
        {
            if (e == null || e is VisualElement v && !v.IsVisible)
                return;
            if (Touchable(e))
                Numbered(new Target { Element = e }, () => PrintElement(e));
            else
                PrintElement(e);
        }

        void PrintElement(Element e)
        {
            var text = Describe(e);
            if (text != null)
            {
                if (text.Length > 0)
                    Line(text);
            }
            else if (e is ListView list)
                PrintList(list);
            else if (e is CollectionView collection)
                PrintCollection(collection);
            else if (e is Map map)
            {
                Line("map: " + (map.VisibleRegion == null ? "-" : Position(map.VisibleRegion.Center)));
                foreach (var pin in map.Pins)
                    Line("  pin: " + pin.Label + ", " + pin.Address);
            }
            else
                foreach (var child in e.LogicalChildren)
                    Walk(child);
        }

        static string Position(Position p) => p.Latitude.ToString("0.#####", CultureInfo.InvariantCulture) + ", " + p.Longitude.ToString("0.#####", CultureInfo.InvariantCulture);

        /// <summary>The text an HTML label shows, as a phone renders it: tags dropped, a line for each break or paragraph.</summary>
        static string Html(string html) => string.Join("\n", System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(
                System.Text.RegularExpressions.Regex.Replace(html ?? "", @"<br\s*/?>|</p>|</div>|</li>|</h\d>", "\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase), "<[^>]*>", ""))
            .Split('\n').Select(l => l.Trim()).Where(l => l != ""));

        /// <summary>One line for a plain element ("" when it shows nothing), or null for one made of others.</summary>
        static string Describe(Element e)
        {
            switch (e)
            {
                case Label html when html.TextType == TextType.Html && html.FormattedText == null:
                    return Html(html.Text);
                case Label label:
                    return label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text ?? "";
                case Button button:
                    return "button: " + (string.IsNullOrEmpty(button.Text) ? Source(button.ImageSource) : button.Text);
                case ImageButton imageButton:
                    return "button: " + Source(imageButton.Source);
                case Image image:
                    return image.Source == null ? "" : "image: " + Source(image.Source);
                case Entry entry:
                    return "entry \"" + entry.Placeholder + "\": " + (entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text);
                case Editor editor:
                    return "editor \"" + editor.Placeholder + "\": " + editor.Text;
                case SearchBar search:
                    return "search \"" + search.Placeholder + "\": " + search.Text;
                case Picker picker:
                    return "picker \"" + picker.Title + "\": " + (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "-")
                        + " (" + picker.Items.Count + " items)";
                case DatePicker datePicker:
                    return "date: " + datePicker.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                case Switch toggle:
                    return "switch: " + (toggle.IsToggled ? "on" : "off");
                case CheckBox box:
                    return "checkbox: " + (box.IsChecked ? "on" : "off");
                case WebView web:
                    return "web: " + (web.Source is UrlWebViewSource url ? url.Url : web.Source is HtmlWebViewSource ? "html" : "-");
                case Calendar calendar:
                    return "calendar: " + string.Join(", ", (calendar.SpecialDates ?? new List<SpecialDate>()).Where(d => d.Selectable)
                        .Select(d => d.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)))
                        + (calendar.SelectedDate == null ? "" : " (picked " + calendar.SelectedDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ")");
                case ListView _: case CollectionView _: case Map _:
                    return null;
                case View view when view.LogicalChildren.Count == 0 && !(view is Layout):
                    Func<View, string> printer;
                    lock (printers)
                        printer = printers.Where(p => p.Key.IsInstanceOfType(view)).Select(p => p.Value).FirstOrDefault();
                    if (printer != null)
                        return printer(view);
                    var source = view.GetType().GetProperty("Source")?.GetValue(view);
                    return source == null ? "" : view.GetType().Name.ToLowerInvariant() + ": " + Source(source);
            }
            return null;
        }

        /// <summary>An image (or other) source as a phone user would name it: the file name, or the URI.</summary>
        static string Source(object source)
        {
            switch (source)
            {
                case null: return "-";
                case FileImageSource file: return Path.GetFileName(file.File);
                case UriImageSource uri: return uri.Uri?.ToString();
                case StreamImageSource _: return "(stream)";
            }
            foreach (var name in new[] { "Uri", "Url", "Path", "File" })
            {
                var value = source.GetType().GetProperty(name)?.GetValue(source);
                if (value != null)
                    return value.ToString();
            }
            return source.ToString();
        }

        static ITemplatedItemsList<Cell> Templated(ListView list) => ((ITemplatedItemsView<Cell>)list).TemplatedItems;

        void PrintList(ListView list)
        {
            var rows = Templated(list);
            int offset = listOffsets.GetOrCreateValue(list).Value;
            if (offset >= rows.Count)
                offset = listOffsets.GetOrCreateValue(list).Value = 0;
            int last = Math.Min(rows.Count, offset + RowsShown);
            if (!appeared.TryGetValue(list, out var seen) || seen.Item1 != list.ItemsSource)
                appeared.AddOrUpdate(list, seen = Tuple.Create((object)list.ItemsSource, new HashSet<object>()));
            Line("list: " + rows.Count + " rows" + (rows.Count > 0 ? ", " + (offset + 1) + "-" + last + " shown" : "")
                + (last < rows.Count ? " (more N for the next)" : ""));
            if (list.Header is View header)
                Walk(header);
            for (int i = offset; i < last; i++)
            {
                var cell = rows[i];
                // ItemAppearing is raised once per row for each ItemsSource here, while on a phone
                // a row scrolled out of view and back in can appear again.
                if (seen.Item2.Add(cell.BindingContext ?? i))
                {
                    rowsAppeared = true;
                    list.SendCellAppearing(cell);
                }
                Numbered(new Target { Element = list, Row = i, Cell = cell }, () => PrintCell(cell));
            }
            if (list.Footer is View footer)
                Walk(footer);
        }

        void PrintCell(Cell cell)
        {
            switch (cell)
            {
                case ViewCell viewCell: Walk(viewCell.View); break;
                case TextCell text: Line(text.Text + (string.IsNullOrEmpty(text.Detail) ? "" : " / " + text.Detail)); break;
                case SwitchCell toggle: Line(toggle.Text + ": " + (toggle.On ? "on" : "off")); break;
                case EntryCell entry: Line(entry.Label + ": " + entry.Text); break;
                default: Line(cell.BindingContext?.ToString() ?? ""); break;
            }
        }

        void PrintCollection(CollectionView collection)
        {
            var items = (collection.ItemsSource ?? new object[0]).Cast<object>().ToList();
            Line("list: " + items.Count + " rows");
            foreach (var item in items.Take(RowsShown))
            {
                // A fresh view is made from the template at each print, where a phone keeps a
                // row's view while it is on screen, so anything held only in such a view lasts
                // just one print.
                var template = collection.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, collection) : collection.ItemTemplate;
                var view = template?.CreateContent() as View;
                if (view != null)
                    view.BindingContext = item;
                Numbered(new Target { Element = collection, Item = item }, () =>
                {
                    if (view != null) Walk(view); else Line(item?.ToString() ?? "");
                });
            }
        }
    }
}
