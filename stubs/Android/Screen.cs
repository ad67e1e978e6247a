// Stand-in for Android's screen and the Xamarin.Forms renderers that draw on it: a text console. It prints the visible
// page (title, tabs, toolbar items, each visible view, numbered when it takes input) and takes the person's commands
// (tap/type/pick/toggle/search N, tab N, menu N, back, answers to alerts, quit). For each element it shows it creates the
// registered renderer (Platform.CreateRendererWithContext), as Android's platform does. A console thread only reads
// lines; a screen thread waits until the app is quiet and prints; all work on Forms objects runs on the main thread.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CarouselView.FormsPlugin.Abstractions;
using FFImageLoading.Forms;
using Syncfusion.SfAutoComplete.XForms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;
using MainThread = global::Android.App.MainThread;

namespace Xamarin.Forms.Platform.Android
{
    internal static class Screen
    {
        const int MaxRows = 30, MaxItems = 60, Width = 100;
        static readonly IFormatProvider Inv = System.Globalization.CultureInfo.InvariantCulture;
        const string Help = "Commands: tap N | type N text | pick N item | toggle N | search N | tab N | menu N | back | show | quit";

        static readonly BlockingCollection<string> lines = new BlockingCollection<string>();
        static readonly List<object> targets = new List<object>();      // [N] → view, or Row
        static readonly List<Page> tabs = new List<Page>();
        static readonly List<ToolbarItem> menu = new List<ToolbarItem>();
        static volatile bool autoPrint;
        static volatile TaskCompletionSource<string> question;
        static Page watched;
        static StringBuilder output;   // null: walk only (create the renderers)
        static int indent, created;

        sealed class Row { public ListView List; public int Index; public Cell Cell; }

        /// <summary>On the main thread, before the launch: dialogs wait for the person; threads start.</summary>
        public static void Start()
        {
            Dialog.Handler = null;
            Dialog.Opened += (s, d) => autoPrint = true;
            Platform.PageChanged += (s, p) => { autoPrint = true; Watch(p); };
            Plugin.Media.MediaImplementation.DateiFragen = Ask;
            new Thread(Read) { IsBackground = true, Name = "console" }.Start();
            new Thread(Work) { IsBackground = true, Name = "screen" }.Start();
        }

        static void Read()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) lines.Add(line);
            lines.Add(null);
        }

        static void Work()
        {
            Settle();
            Show();
            while (MainThread.Main.IsAlive)
            {
                if (!lines.TryTake(out var line, 200))
                {
                    if (autoPrint) { Settle(); Show(); }
                    continue;
                }
                var q = question;
                if (line != null && Console.IsInputRedirected) Print((q != null ? "" : "> ") + line);
                if (q != null)
                {
                    question = null;
                    if (line == null) Print("");
                    var path = line?.Trim().Trim('"', '\'');
                    q.TrySetResult(string.IsNullOrEmpty(path) ? null : path);
                }
                if (line == null || (q == null && (line.Trim() == "quit" || line.Trim() == "exit")))
                {
                    OnMain(() => global::Android.App.Launcher.Activity?.Finish());
                    return;
                }
                if (q == null)
                {
                    string reply = null;
                    OnMain(() => reply = Execute(line.Trim()));
                    if (reply != null) { Print(reply); continue; }
                }
                Settle();
                Show();
            }
        }

        /// <summary>Runs on the main thread and waits; an exception there stops the app, as on Android.</summary>
        static void OnMain(Action action)
        {
            using (var done = new ManualResetEventSlim())
            {
                MainThread.Main.Enqueue(() => { try { action(); } finally { done.Set(); } }, _ => done.Set());
                done.Wait();
            }
        }

        /// <summary>Waits until the main thread has had nothing to do and no pool thread has worked for 0.7 s (at most 10 s).</summary>
        static void Settle()
        {
            var sw = Stopwatch.StartNew();
            long last = -1;
            int quiet = 0;
            while (quiet < 7 && sw.ElapsedMilliseconds < 10000 && MainThread.Main.IsAlive)
            {
                Thread.Sleep(100);
                ThreadPool.GetMaxThreads(out var maxWorkers, out _);
                ThreadPool.GetAvailableThreads(out var workers, out _);
                long n = MainThread.Main.Processed;
                quiet = n == last && MainThread.Main.Pending == 0 && maxWorkers == workers ? quiet + 1 : 0;
                last = n;
            }
        }

        static void Show()
        {
            if (question != null) { autoPrint = false; return; }   // the prompt is waiting for its answer
            // First the renderers (their OnElementChanged may post work, e.g. a map's circles), then the picture.
            int before = created;
            OnMain(() => Walk(null));
            if (created != before) Settle();
            string text = null;
            OnMain(() => { autoPrint = false; var sb = new StringBuilder(); Walk(sb); text = sb.ToString(); });
            if (text != null) Print(text.TrimEnd('\n'));
        }

        static void Print(string text) => global::Android.StandIn.Print(text);

        static Task<string> Ask(string what)
        {
            var q = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            question = q;
            Console.Out.Write("Bilddatei (" + what + "): ");
            Console.Out.Flush();
            return q.Task;
        }

        /// <summary>Redraws when the visible page gets new content or views later (pages that load first and fill in afterwards).</summary>
        static void Watch(Page page)
        {
            if (watched != null) { watched.PropertyChanged -= OnPageChanged; watched.DescendantAdded -= OnDescendant; watched.DescendantRemoved -= OnDescendant; }
            watched = page;
            if (page != null) { page.PropertyChanged += OnPageChanged; page.DescendantAdded += OnDescendant; page.DescendantRemoved += OnDescendant; }
        }

        static void OnDescendant(object sender, ElementEventArgs e) => autoPrint = true;

        static void OnPageChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ContentPage.Content) || e.PropertyName == nameof(Page.Title)) autoPrint = true;
        }

        // The picture -------------------------------------------------------------------------------------------------

        static void Walk(StringBuilder sb)
        {
            output = sb;
            indent = 0;
            targets.Clear(); tabs.Clear(); menu.Clear();
            var platform = Platform.Current;
            var pages = platform?.VisiblePages ?? new List<Page>();
            if (pages.Count == 0) { Line("(no page)"); return; }
            string Names(IEnumerable<Page> chain) => string.Join(" > ", chain.Select(p => p.GetType().Name + (string.IsNullOrEmpty(p.Title) ? "" : " " + Q(p.Title))));
            var modals = platform.Application.NavigationProxy.ModalStack;
            string over = "";
            if (modals.Count > 0)
            {
                var below = new List<Page>();
                for (var p = modals.Count > 1 ? modals[modals.Count - 2] : platform.Application.MainPage; p != null && !below.Contains(p);
                     p = (p as IPageContainer<Page>)?.CurrentPage ?? (p as FlyoutPage)?.Detail) below.Add(p);
                over = " (over " + below.LastOrDefault()?.GetType().Name + ")";
            }
            var kind = pages[0] is Rg.Plugins.Popup.Pages.PopupPage ? "Popup: " : modals.Count > 0 ? "Modal: " : "";
            Line("== " + kind + Names(pages) + over + " ==");
            foreach (var p in pages) Render(p);
            var tabbed = pages.OfType<TabbedPage>().LastOrDefault();
            if (tabbed != null)
            {
                tabs.AddRange(tabbed.Children);
                Line("Tabs: " + string.Join("  ", tabs.Select((t, i) => "(" + (i + 1) + ") " + t.Title + (t == tabbed.CurrentPage ? "*" : ""))));
            }
            var items = pages.SelectMany(p => p.ToolbarItems).ToList();
            menu.AddRange(items.Where(t => t.Order != ToolbarItemOrder.Secondary).OrderBy(t => t.Priority));
            int primary = menu.Count;
            menu.AddRange(items.Where(t => t.Order == ToolbarItemOrder.Secondary));
            if (menu.Count > 0)
                Line("Menu: " + string.Join("  ", menu.Select((t, i) => (i == primary ? (i > 0 ? "| " : "") + "more: " : "") + "(" + (i + 1) + ") " + MenuText(t))));
            if (AndroidHUD.AndHUD.Shared.IsShowing) Line("(Loading: " + AndroidHUD.AndHUD.Shared.Text + ")");
            var page = pages.Last();
            if (page is ContentPage cp && cp.Content != null) Element(cp.Content, false);
            var d = Dialog.Open.LastOrDefault();
            if (d != null && sb != null)
            {
                Line(d.ToString());
                Line("  answer: " + string.Join(" | ", d.Buttons.Select((b, i) => (i + 1) + " " + b)));
            }
            output = null;
        }

        static string MenuText(ToolbarItem t) =>
            !string.IsNullOrEmpty(t.Text) ? t.Text : !string.IsNullOrEmpty(Source(t.IconImageSource)) ? Source(t.IconImageSource) : "(item)";

        static void Render(VisualElement e)
        {
            if (Platform.GetRenderer(e) != null) return;
            Platform.CreateRendererWithContext(e, Platform.Current?.Activity);
            created++;
        }

        static void Line(string text)
        {
            if (output == null) return;
            output.Append(' ', indent).Append(text).Append('\n');
        }

        static void Numbered(object target, string text)
        {
            if (output == null) return;
            targets.Add(target);
            Line("[" + targets.Count + "] " + text);
        }

        /// <summary>Writes a text that may be long or have several lines, continued under its start.</summary>
        static void Block(string head, string text)
        {
            var parts = Wrap((text ?? "").Replace("\r\n", "\n").Split('\n'), Width - indent - head.Length).ToList();
            Line(head + Q(parts.FirstOrDefault()));
            foreach (var p in parts.Skip(1)) Line(new string(' ', head.Length + 1) + p);
        }

        static IEnumerable<string> Wrap(IEnumerable<string> paragraphs, int width)
        {
            width = Math.Max(40, width);
            foreach (var para in paragraphs)
            {
                var rest = para;
                while (rest.Length > width)
                {
                    int cut = rest.LastIndexOf(' ', width);
                    if (cut <= 0) cut = width;
                    yield return rest.Substring(0, cut);
                    rest = rest.Substring(cut).TrimStart();
                }
                yield return rest;
            }
        }

        /// <summary>Numbered choices (picker items, suggestions), several to a line.</summary>
        static void Choices(IList<string> items)
        {
            // A picker's items are printed inline and numbered only up to 60, where Android opens
            // a dialog with every item; pick still finds any item by its text or position, because
            // Find searches the whole list.
            var shown = items.Take(MaxItems).Select((s, i) => (i + 1) + " " + Short(s, 40)).ToList();
            var lineText = new StringBuilder();
            foreach (var s in shown)
            {
                if (lineText.Length > 0 && lineText.Length + s.Length + 3 > Width - indent - 6) { Line("      " + lineText); lineText.Clear(); }
                lineText.Append(lineText.Length > 0 ? " | " : "").Append(s);
            }
            if (lineText.Length > 0) Line("      " + lineText);
            if (items.Count > MaxItems) Line("      … " + (items.Count - MaxItems) + " more");
        }

        static void Element(Element e, bool inside)
        {
            if (e is VisualElement ve)
            {
                if (!ve.IsVisible) return;
                Render(ve);
            }
            var view = e as View;
            bool tappable = view != null && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
            string off = view != null && !view.IsEnabled ? " (disabled)" : "";
            string tap = tappable ? " (tap)" : "";
            switch (e)
            {
                case Label l:
                    if (tappable) Numbered(l, "Label " + Q(Short(LabelText(l), Width)) + tap);
                    else if (!inside) Block("    Label ", LabelText(l));
                    return;
                case Image img:
                    if (tappable || (!inside && !string.IsNullOrEmpty(Source(img.Source)))) Picture(img, "Image " + Source(img.Source) + tap, tappable);
                    return;
                case CachedImage ci:
                    if (tappable || (!inside && !string.IsNullOrEmpty(Source(ci.Source)))) Picture(ci, "Image " + Source(ci.Source) + tap, tappable);
                    return;
                case Button b:
                    Numbered(b, "Button " + Q(string.IsNullOrEmpty(b.Text) ? Source(b.ImageSource) : b.Text) + off);
                    return;
                case ImageButton ib:
                    Numbered(ib, "ImageButton " + Source(ib.Source) + off);
                    return;
                case SearchBar sbar:
                    Numbered(sbar, "SearchBar " + Q(sbar.Text) + " (" + sbar.Placeholder + ")" + off);
                    return;
                case Entry en:
                    Numbered(en, "Entry " + Q(en.IsPassword && !string.IsNullOrEmpty(en.Text) ? new string('*', en.Text.Length) : en.Text)
                        + " (" + en.Placeholder + ")" + off + (en.IsReadOnly ? " (read-only)" : ""));
                    return;
                case Editor ed:
                    Numbered(ed, "Editor " + Q(Short(ed.Text, Width - 30)) + " (" + ed.Placeholder + ")" + off);
                    return;
                case Picker pk:
                    Numbered(pk, "Picker " + Q(pk.Title) + " = " + (pk.SelectedIndex >= 0 && pk.SelectedIndex < pk.Items.Count ? Q(pk.Items[pk.SelectedIndex]) : "-")
                        + " (" + pk.Items.Count + " items)" + off);
                    Choices(pk.Items);
                    return;
                case Switch sw:
                    Numbered(sw, "Switch " + (sw.IsToggled ? "on" : "off") + off);
                    return;
                case ActivityIndicator ai:
                    if (ai.IsRunning) Line("    (ActivityIndicator running)");
                    return;
                case SfAutoComplete ac:
                    Numbered(ac, "AutoComplete " + Q(ac.Text) + " (" + ac.Watermark + ")" + (ac.SelectedItem != null ? " = " + Q(ac.Yazisi(ac.SelectedItem)) : "") + off);
                    if (!string.IsNullOrEmpty(ac.Text) && (ac.SelectedItem == null || ac.Yazisi(ac.SelectedItem) != ac.Text))
                    {
                        var s = ac.Oneriler(ac.Text);
                        if (s.Count == 0) Line("      " + (ac.Text.Length < ac.MinimumPrefixCharacters ? "(type " + ac.MinimumPrefixCharacters + "+ characters)" : ac.NoResultsFoundText ?? "(no suggestions)"));
                        else Choices(s.Select(ac.Yazisi).ToList());
                    }
                    return;
                case CarouselViewControl cv:
                    var list = cv.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                    Numbered(cv, "Carousel " + (list.Count == 0 ? "(empty)" : (cv.Position + 1) + "/" + list.Count));
                    if (cv.Position >= 0 && cv.Position < list.Count)
                    {
                        indent += 2;
                        if (list[cv.Position] is View item) Element(item, false); else Line(Convert.ToString(list[cv.Position]));
                        indent -= 2;
                    }
                    return;
                case Map map:
                    MapLines(map);
                    return;
                case ListView lv:
                    Rows(lv);
                    return;
            }
            if (view != null && view.GetType().Name == "SegmentedControl") { Segments(view); return; }
            if (view != null && view.GetType().Name == "AdMobView") { if (!inside) Line("    Ad banner"); return; }
            if (tappable) Numbered(view, view.GetType().Name + tap + ": " + Short(Summary(view), Width - 20 - indent));
            if (e is ILayoutController layout)
            {
                IEnumerable<Element> children = layout.Children;
                if (e is Grid) children = children.OrderBy(c => Grid.GetRow(c)).ThenBy(c => Grid.GetColumn(c));
                foreach (var c in children.ToList()) Element(c, inside || tappable);
            }
        }

        static void Picture(View v, string text, bool tappable)
        {
            if (tappable) Numbered(v, text); else Line("    " + text);
        }

        static void Rows(ListView lv)
        {
            if (lv.Header is View header) Element(header, false);
            var items = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
            int count = items.Count;
            Line("    List (" + (count == 0 ? "empty" : count == 1 ? "1 row" : count + " rows") + ")");
            // Only the first 30 rows are numbered, so later rows cannot be tapped, whereas an
            // Android ListView lets the person scroll to any row.
            for (int i = 0; i < Math.Min(count, MaxRows); i++)
            {
                var cell = items[i];
                string text;
                if (cell is TextCell tc) text = tc.Text + (string.IsNullOrEmpty(tc.Detail) ? "" : " | " + tc.Detail);
                else if (cell is ViewCell vc && vc.View != null) text = Summary(vc.View);
                else text = Convert.ToString(cell.BindingContext);
                Numbered(new Row { List = lv, Index = i, Cell = cell }, "row " + (i + 1) + ": " + Short(text, Width - 16));
                if (cell is ViewCell c && c.View != null) { indent += 4; Element(c.View, true); indent -= 4; }
            }
            if (count > MaxRows) Line("    … " + (count - MaxRows) + " more rows");
            if (lv.Footer is View footer) Element(footer, false);
        }

        /// <summary>The texts and pictures inside a view, on one line.</summary>
        static string Summary(Element e)
        {
            var parts = new List<string>();
            void Collect(Element x)
            {
                if (x is VisualElement v && !v.IsVisible) return;
                switch (x)
                {
                    case Label l: if (!string.IsNullOrWhiteSpace(LabelText(l))) parts.Add(LabelText(l).Replace("\n", " ")); return;
                    case Image i: if (!string.IsNullOrEmpty(Source(i.Source))) parts.Add(Source(i.Source)); return;
                    case CachedImage c: if (!string.IsNullOrEmpty(Source(c.Source))) parts.Add(Source(c.Source)); return;
                }
                if (x is ILayoutController lc)
                {
                    IEnumerable<Element> children = lc.Children;
                    if (x is Grid) children = children.OrderBy(c => Grid.GetRow(c)).ThenBy(c => Grid.GetColumn(c));
                    foreach (var c in children.ToList()) Collect(c);
                }
            }
            Collect(e);
            return string.Join(" | ", parts);
        }

        static void MapLines(Map map)
        {
            var r = map.VisibleRegion;
            Line("    Map " + map.MapType + (r == null ? "" : " centre " + r.Center.Latitude.ToString("0.0000", Inv) + "," + r.Center.Longitude.ToString("0.0000", Inv)
                + " radius " + r.Radius.Kilometers.ToString("0.#", Inv) + " km"));
            foreach (var pin in map.Pins) Line("      pin " + Q(pin.Label) + " " + pin.Position.Latitude.ToString("0.0000", Inv) + "," + pin.Position.Longitude.ToString("0.0000", Inv));
            var native = (Platform.GetRenderer(map) as Maps.Android.MapRenderer)?.Control?.Map;
            if (native != null)
                foreach (var c in native.Circles)
                    Line("      circle " + c.Center.Latitude.ToString("0.0000", Inv) + "," + c.Center.Longitude.ToString("0.0000", Inv) + " r " + c.Radius.ToString(Inv) + " m");
        }

        static void Segments(View v)
        {
            var names = SegmentNames(v);
            int selected = (int)v.GetType().GetProperty("SelectedSegment").GetValue(v);
            Numbered(v, "Segments: " + string.Join(" | ", names.Select((n, i) => (i + 1) + " " + n + (i == selected ? "*" : ""))));
        }

        /// <summary>The app's SegmentedControl (RendaRen.SegmentedControlumuz, not referenced here): its options' Text.</summary>
        static List<string> SegmentNames(View v) =>
            ((IEnumerable)v.GetType().GetProperty("Children").GetValue(v)).Cast<object>()
                .Select(o => Convert.ToString(o.GetType().GetProperty("Text")?.GetValue(o))).ToList();

        static string LabelText(Label l) =>
            l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text ?? "";

        static string Source(ImageSource s)
        {
            switch (s)
            {
                case null: return "";
                case FileImageSource f: return f.File;
                case UriImageSource u: return Uri.UnescapeDataString(u.Uri.Segments.LastOrDefault() ?? u.Uri.ToString());
                case StreamImageSource _: return "(picture)";
                default: return s.GetType().Name;
            }
        }

        static string Q(string s) => "\"" + (s ?? "") + "\"";
        static string Short(string s, int max) => s == null ? "" : s.Length <= max ? s : s.Substring(0, max - 1) + "…";

        // The commands ---------------------------------------------------------------------------------------------

        /// <summary>Runs one command on the main thread; returns a message instead of redrawing, or null.</summary>
        static string Execute(string line)
        {
            var d = Dialog.Open.LastOrDefault();
            if (line.Length == 0 || line == "show") return null;
            if (d != null) return Answer(d, line);
            var words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string verb = words[0].ToLowerInvariant(), rest = words.Length > 2 ? words[2] : "";
            if (verb == "back")
            {
                var activity = Platform.Current?.Activity;
                if (activity == null) return "(no activity)";
                activity.OnBackPressed();
                return activity.IsFinishing ? "(back on the first page: Android closed the app)" : null;
            }
            if (words.Length < 2 || !int.TryParse(words[1], out var n))
            {
                if (verb == "search" && words.Length == 1 && targets.OfType<SearchBar>().Count() == 1) { n = targets.IndexOf(targets.OfType<SearchBar>().First()) + 1; }
                else return Help;
            }
            if (verb == "tab")
            {
                if (n < 1 || n > tabs.Count) return "No tab " + n + ".";
                if (tabs[n - 1].Parent is TabbedPage tp) tp.CurrentPage = tabs[n - 1];
                return null;
            }
            if (verb == "menu")
            {
                if (n < 1 || n > menu.Count) return "No menu item " + n + ".";
                if (!menu[n - 1].IsEnabled) return "Menu item " + n + " is disabled.";
                ((IMenuItemController)menu[n - 1]).Activate();
                return null;
            }
            if (n < 1 || n > targets.Count) return "No view [" + n + "] on this page.";
            var t = targets[n - 1];
            if (t is VisualElement ve && !ve.IsEnabled) return "[" + n + "] is disabled.";
            switch (verb)
            {
                case "tap": return Tap(t, n);
                case "type":
                    var typed = words.Length > 2 ? rest : "";
                    if (t is InputView iv)
                    {
                        if (iv.IsReadOnly) return "[" + n + "] is read-only.";
                        // Replaces the whole text in one assignment, unlike typing on Android,
                        // which inserts keys at the cursor and is limited by the keyboard's input
                        // type; only MaxLength is kept, by cutting the text, e.g. MaxLength 3
                        // turns "abcd" into "abc".
                        iv.Text = iv.MaxLength >= 0 && typed.Length > iv.MaxLength ? typed.Substring(0, iv.MaxLength) : typed;
                        return null;
                    }
                    if (t is SfAutoComplete ac) { ac.Text = typed; return null; }
                    return "[" + n + "] takes no text.";
                case "pick": return Pick(t, n, rest.Trim());
                case "toggle":
                    if (t is Switch s) { s.IsToggled = !s.IsToggled; return null; }
                    return "[" + n + "] is not a switch.";
                case "search":
                    if (t is SearchBar sb) { ((ISearchBarController)sb).OnSearchButtonPressed(); return null; }
                    return "[" + n + "] is not a search bar.";
            }
            return Help;
        }

        static string Tap(object t, int n)
        {
            switch (t)
            {
                case Row r:
                    r.List.NotifyRowTapped(r.Index, r.Cell);
                    return null;
                case IButtonController b:
                    b.SendClicked();
                    return null;
                case Switch s:
                    s.IsToggled = !s.IsToggled;
                    return null;
                case View v when v.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    // Every TapGestureRecognizer fires on one tap, whatever its
                    // NumberOfTapsRequired, whereas on Android a recognizer that asks for two taps
                    // fires only on a double tap.
                    foreach (var g in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) g.SendTapped(v);
                    return null;
            }
            return "[" + n + "] does nothing on a tap; " + Help;
        }

        static string Pick(object t, int n, string what)
        {
            if (what.Length == 0) return "pick " + n + " what? (an item's text or number)";
            int Find(IList<string> items)
            {
                int i = items.IndexOf(what);
                if (i < 0) i = items.ToList().FindIndex(x => string.Equals(x, what, StringComparison.OrdinalIgnoreCase));
                if (i < 0 && int.TryParse(what, out var k) && k >= 1 && k <= items.Count) i = k - 1;
                return i;
            }
            switch (t)
            {
                case Picker p:
                    int pi = Find(p.Items);
                    if (pi < 0) return "[" + n + "] has no item " + Q(what) + ".";
                    p.SelectedIndex = pi;
                    return null;
                case SfAutoComplete ac:
                    var s = ac.Oneriler(ac.Text);
                    int si = Find(s.Select(ac.Yazisi).ToList());
                    if (si < 0) return "[" + n + "] suggests no " + Q(what) + ".";
                    ac.SelectedItem = s[si];
                    return null;
                case CarouselViewControl cv:
                    var count = cv.ItemsSource?.Cast<object>().Count() ?? 0;
                    if (!int.TryParse(what, out var pos) || pos < 1 || pos > count) return "[" + n + "] has pictures 1.." + count + ".";
                    cv.Position = pos - 1;
                    return null;
                case View v when v.GetType().Name == "SegmentedControl":
                    int gi = Find(SegmentNames(v));
                    if (gi < 0) return "[" + n + "] has no segment " + Q(what) + ".";
                    v.GetType().GetProperty("SelectedSegment").SetValue(v, gi);
                    return null;
            }
            return "[" + n + "] has nothing to pick.";
        }

        static string Answer(Dialog d, string line)
        {
            string button = null;
            if (int.TryParse(line, out var k) && k >= 1 && k <= d.Buttons.Count) button = d.Buttons[k - 1];
            button = button ?? d.Buttons.FirstOrDefault(b => string.Equals(b, line, StringComparison.OrdinalIgnoreCase));
            if (button == null && line == "back") button = d.Cancel;
            if (button == null)
                return "Answer the " + (d.IsActionSheet ? "action sheet" : "alert") + ": " + string.Join(" | ", d.Buttons.Select((b, i) => (i + 1) + " " + b));
            d.Choose(button);
            return null;
        }
    }
}
