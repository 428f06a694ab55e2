// Stands in for the phone itself: starts the app as Android does, shows the current page as text and
// runs typed commands as a finger would (tap N, type N TEXT, pick N INDEX, answer TEXT, back, menu,
// wait SECONDS). Tests drive the app through this same class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using MotonQasida.GlobalVars;
using MotonQasida.Interfaces;
using MotonQasida.Server;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MotonQasida.Host
{
    public class AppHost
    {
        static readonly Platform platform = new Platform();
        static Dictionary<FieldInfo, object> initial;
        readonly StringBuilder output = new StringBuilder();
        readonly List<object> usable = new List<object>();
        readonly List<object> dialogs = new List<object>();
        readonly HashSet<Page> hooked = new HashSet<Page>();
        List<string> lines;

        public string DataDir { get; }
        public MotonQasida.Application App { get; private set; }
        // The stand-in web and media server, serving serverContent; null when none was asked for.
        public QasidaServer Server { get; private set; }
        // What the last step printed: events, then the screen.
        public string Screen { get; private set; } = "";

        AppHost(string dataDir) => DataDir = Path.GetFullPath(dataDir);

        public static AppHost Start(string dataDir, string serverContent = null)
        {
            var host = new AppHost(dataDir);
            Directory.CreateDirectory(host.DataDir);
            if (serverContent != null) host.Server = QasidaServer.Start(serverContent, Path.Combine(host.DataDir, "records"));
            platform.Print = host.Print;
            Xamarin.Essentials.Share.Print = host.Print;
            Device.PlatformServices = platform;
            Device.Info = new PhoneScreen();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(platform);
            var snapshot = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            // Static fields live for the whole process, unlike a phone's fresh process for each
            // start, so the first Start records every settable Vars field once and each Launch
            // copies those values back.
            initial ??= typeof(Vars).GetNestedTypes().Append(typeof(Vars)).SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => Clone(f.GetValue(null), snapshot));
            host.Step(host.Launch);
            return host;
        }

        // A new start of the app, as if its process were started again.
        public string Restart() => Step(Launch);

        public string Run(string command)
        {
            var parts = command.Trim().Split(' ', 2);
            if (parts[0] == "wait" && double.TryParse(parts.Last(), out double seconds))
                return Step(() => { }, (long)(seconds * 1000));
            return Step(() => Do(command.Trim()));
        }

        // The number the screen gives the first usable thing whose line holds text; 0 if none.
        public int Number(string text)
        {
            var line = Screen.Split('\n').FirstOrDefault(l => l.StartsWith("[") && l.Contains(text));
            return line == null ? 0 : int.Parse(line.Substring(1, line.IndexOf(']') - 1));
        }

        void Print(string text) { lock (output) output.AppendLine(text); }

        string Step(Action action, long waitMs = 0)
        {
            platform.BeginInvokeOnMainThread(action);
            platform.RunUntilIdle(waitMs);
            Render();
            lock (output)
            {
                output.Append(string.Join("\n", lines) + "\n");
                Screen = output.ToString();
                output.Clear();
            }
            return Screen;
        }

        internal void Launch()
        {
            platform.Clear();
            dialogs.Clear();
            hooked.Clear();
            var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (var kv in initial)
                kv.Key.SetValue(null, Clone(kv.Value, copies));
            // Data lives under the host's folder instead of the phone's storage, so a restart
            // keeps whatever earlier runs wrote there.
            Vars.MP3Path = Path.Combine(DataDir, "Qasaed") + "/";
            Directory.CreateDirectory(Vars.MP3Path);
            // Without the server stand-in the addresses lead to a closed loopback port: no server answers.
            Vars.WebServerPath = Server?.WebUrl ?? "http://127.0.0.1:9/";
            Vars.MP3ServerDataPath = Server?.DataUrl ?? Vars.WebServerPath + "MotonData/";
            Vars.MP3ServerPath = Server?.AudioUrl ?? Vars.WebServerPath + "Qasaed/";
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            // No dialog is drawn; each alert, action sheet or prompt waits in order in dialogs
            // until answer or back settles its task.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) => dialogs.Add(a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (p, a) => dialogs.Add(a));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (p, a) => dialogs.Add(a));
            DependencyService.RegisterSingleton<IDeserializer>(new SavedSettings(Path.Combine(DataDir, "settings.json")));
            DependencyService.RegisterSingleton<IMangement>(new Mangement(this));
            DependencyService.RegisterSingleton<IAudio>(new Audio(Print));
            DependencyService.RegisterSingleton<IAudioManagerNew>(new Audio(Print));
            DependencyService.RegisterSingleton<INotificationManager>(new Notifications(Print));

            App = new MotonQasida.Application();
            foreach (var e in App.Descendants()) Hook(e);
            App.DescendantAdded += (s, e) => Hook(e.Element);
            App.PropertyChanging += (s, e) => { if (e.PropertyName == "MainPage") Show(App.MainPage, false); };
            // A MainPage set later raises no DescendantAdded, so it is hooked here.
            App.PropertyChanged += (s, e) => { if (e.PropertyName == "MainPage") { foreach (var d in App.Descendants()) Hook(d); Show(App.MainPage, true); } };
            App.SendStart();
            Show(App.MainPage, true);
        }

        // A deep copy; a list that two fields share (ListQaseadArabic and ListQaseadArabicAll) stays shared.
        static object Clone(object value, Dictionary<object, object> copies = null)
        {
            if (value == null) return null;
            if (copies != null && copies.TryGetValue(value, out var done)) return done;
            if (value is IDictionary d)
            {
                var copy = (IDictionary)Activator.CreateInstance(value.GetType());
                copies?.Add(value, copy);
                foreach (DictionaryEntry e in d) copy.Add(e.Key, Clone(e.Value, copies));
                return copy;
            }
            if (value is IList l && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                copies?.Add(value, copy);
                foreach (var e in l) copy.Add(Clone(e, copies));
                return copy;
            }
            return value;
        }

        void Hook(Element element)
        {
            if (!(element is Page page) || !hooked.Add(page)) return;
            page.IsPlatformEnabled = true;
            if (page is NavigationPage nav)
            {
                nav.Pushed += (s, e) =>
                {
                    var stack = nav.Navigation.NavigationStack;
                    Show(stack.Count > 1 ? stack[stack.Count - 2] : null, false);
                    Show(e.Page, true);
                };
                // The renderer hides the page while it is still on top of the stack.
                ((INavigationPageController)nav).PopRequested += (s, e) => Show(e.Page, false);
                nav.Popped += (s, e) => { if (Live(nav)) Show(nav.CurrentPage, true); };
            }
            if (page is MasterDetailPage md)
            {
                md.IsPresentedChanged += (s, e) => Show(md.Master, md.IsPresented);
                md.BackButtonPressed += (s, e) => { if (md.IsPresented) { md.IsPresented = false; e.Handled = true; } };
            }
        }

        bool Live(Element e) => e == App || e != null && Live(e.Parent);

        // Appearing/Disappearing as the renderers raise them; Forms passes them on through a
        // NavigationPage, not through a MasterDetailPage.
        static void Show(Page page, bool on)
        {
            if (page == null) return;
            if (on) page.SendAppearing(); else page.SendDisappearing();
            if (page is NavigationPage nav) Show(nav.CurrentPage, on);
            if (page is MasterDetailPage md)
            {
                Show(md.Detail, on);
                if (md.IsPresented || !on) Show(md.Master, on);
            }
        }

        List<Page> Chain()
        {
            var chain = new List<Page>();
            var page = App.MainPage;
            if (page != null && page.Navigation.ModalStack.Count > 0) page = page.Navigation.ModalStack.Last();
            while (page != null)
            {
                chain.Add(page);
                page = page is NavigationPage nav ? nav.CurrentPage : page is MasterDetailPage md ? (md.IsPresented ? md.Master : md.Detail) : null;
            }
            return chain;
        }

        void Do(string command)
        {
            var parts = command.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string verb = parts.Length > 0 ? parts[0] : "";
            object thing = parts.Length > 1 && int.TryParse(parts[1], out int n) && n >= 1 && n <= usable.Count ? usable[n - 1] : null;
            // While a dialog waits, every command except answer, back or an empty one is refused,
            // much as a phone's open dialog blocks the page beneath it.
            if (dialogs.Count > 0 && verb != "answer" && verb != "back" && verb != "")
            {
                Print("? answer the open dialog first");
                return;
            }
            switch (verb)
            {
                case "": break;
                case "tap" when thing != null: Tap(thing); break;
                case "type" when thing is InputView input: input.Text = parts.Length > 2 ? parts[2] : ""; break;
                case "pick" when thing is Picker picker && parts.Length > 2 && int.TryParse(parts[2], out int i): picker.SelectedIndex = i; break;
                case "answer": Answer(command.Substring(6).Trim()); break;
                case "back": Back(); break;
                case "menu":
                    var drawer = Chain().OfType<MasterDetailPage>().LastOrDefault();
                    if (drawer != null) drawer.IsPresented = !drawer.IsPresented;
                    else Print("? no menu on this page");
                    break;
                default: Print("? cannot do: " + command); break;
            }
        }

        void Tap(object thing)
        {
            // A phone ignores a tap on a disabled control silently; here the tap is refused with a
            // printed message.
            if (thing is VisualElement ve && !ve.IsEnabled) { Print("? that is not enabled"); return; }
            switch (thing)
            {
                case Action row: row(); break;
                case ToolbarItem item: ((IMenuItemController)item).Activate(); break;
                case Button button: ((IButtonController)button).SendClicked(); break;
                case ImageButton button: button.SendClicked(); break;
                case CheckBox box: box.IsChecked = !box.IsChecked; break;
                case Switch sw: sw.IsToggled = !sw.IsToggled; break;
                case View view:
                    // Every TapGestureRecognizer fires on this one tap, whatever its
                    // NumberOfTapsRequired, whereas a phone fires only those whose tap count was
                    // reached.
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) tap.SendTapped(view);
                    break;
                default: Print("? that cannot be tapped"); break;
            }
        }

        void Answer(string text)
        {
            if (dialogs.Count == 0) { Print("? no dialog is open"); return; }
            var dialog = dialogs[0];
            if (dialog is AlertArguments a && (text == a.Accept || text == a.Cancel)) a.SetResult(text == a.Accept);
            else if (dialog is ActionSheetArguments s && (s.Buttons.Contains(text) || text == s.Cancel || text == s.Destruction)) s.SetResult(text);
            else if (dialog is PromptArguments p) p.SetResult(text == p.Cancel ? null : text);
            else { Print("? no such answer: " + text); return; }
            dialogs.RemoveAt(0);
        }

        void Back()
        {
            if (dialogs.Count > 0)
            {
                var dialog = dialogs[0];
                dialogs.RemoveAt(0);
                if (dialog is AlertArguments a) a.SetResult(false);
                else if (dialog is ActionSheetArguments s) s.SetResult(s.Cancel);
                else ((PromptArguments)dialog).SetResult(null);
                return;
            }
            // Nothing ever leaves the app: with no modal page open and nothing handling back, only
            // a message is printed.
            var modal = App.MainPage.Navigation.ModalStack;
            if (modal.Count > 0)
            {
                if (!modal.Last().SendBackButtonPressed()) App.MainPage.Navigation.PopModalAsync();
            }
            else if (!App.MainPage.SendBackButtonPressed())
                Print("* back on the first page: the phone leaves the app");
        }

        // The screen: title, toolbar items, then every visible view; usable things get a number.
        void Render()
        {
            // The screen is drawn as text lines, not pixels; the numbers follow drawing order and
            // hold only until the next step redraws.
            usable.Clear();
            lines = new List<string>();
            var chain = Chain();
            var page = chain.LastOrDefault();
            lines.Add("== " + page?.Title + " ==");
            foreach (var item in chain.SelectMany(p => p.ToolbarItems))
                Line(item, "toolbar: " + item.Text);
            if (page != null) Walk(NavigationPage.GetTitleView(page), null);
            if (page is ContentPage content) Walk(content.Content, null);
            foreach (var dialog in dialogs)
                lines.Add(dialog switch
                {
                    AlertArguments a => $"-- alert: {a.Title} | {a.Message} -- answer: " + string.Join(" / ", new[] { a.Accept, a.Cancel }.Where(x => x != null)),
                    ActionSheetArguments s => $"-- choose: {s.Title} -- answer: " + string.Join(" / ", s.Buttons.Append(s.Destruction).Append(s.Cancel).Where(x => x != null)),
                    PromptArguments p => $"-- prompt: {p.Title} | {p.Message} -- answer: TEXT / {p.Cancel}",
                    _ => ""
                });
        }

        void Line(object thing, string text)
        {
            usable.Add(thing);
            lines.Add($"[{usable.Count}] {text}" + (thing is VisualElement ve && !ve.IsEnabled ? " (not enabled)" : ""));
        }

        // Leaf texts go to `summary` when inside a numbered row or tappable area, else on their own line.
        void Walk(Element element, List<string> summary)
        {
            // Views that are hidden or fully transparent are left out; nothing checks whether a
            // view is scrolled off or covered, which a phone would not show.
            if (element == null || element is VisualElement ve && (!ve.IsVisible || ve.Opacity <= 0)) return;
            switch (element)
            {
                case ListView list: Rows(list); return;
                case InputView input: Line(input, $"entry: {input.Text}" + (element is Entry e && string.IsNullOrEmpty(e.Text) && !string.IsNullOrEmpty(e.Placeholder) ? $" ({e.Placeholder})" : "")); return;
                case Button b: Line(b, "button: " + (string.IsNullOrEmpty(b.Text) ? "image " + Image(b.ImageSource) : b.Text)); return;
                case ImageButton ib: Line(ib, "image button: " + Image(ib.Source)); return;
                case Switch sw: Line(sw, "switch: " + (sw.IsToggled ? "on" : "off")); return;
                case CheckBox box: Line(box, "check box: " + (box.IsChecked ? "[x]" : "[ ]")); return;
                case Picker p: Line(p, $"picker: {(p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "-")} of ({string.Join(" / ", p.Items.Select((t, i) => i + " " + t))})"); return;
            }
            string text = element switch
            {
                Label l => l.FormattedText?.ToString() ?? l.Text,
                Image i when i.Source != null => "image " + Image(i.Source),
                ActivityIndicator a when a.IsRunning => "(loading)",
                ProgressBar bar => $"progress {bar.Progress * 100:0}%",
                _ => null
            };
            var mine = summary;
            int at = lines.Count;
            bool tappable = element is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
            if (tappable) { usable.Add(element); mine = new List<string>(); }
            if (!string.IsNullOrEmpty(text))
            {
                if (mine != null) mine.Add(text); else lines.Add(text);
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList()) Walk(child, mine);
            if (tappable) lines.Insert(at, $"[{usable.IndexOf(element) + 1}] " + (mine.Count > 0 ? string.Join(" | ", mine) : $"({element.GetType().Name})"));
        }

        void Rows(ListView list)
        {
            if (list.Header is View header) Walk(header, null);
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (!list.IsGroupingEnabled)
                for (int i = 0; i < items.Count; i++) Row(list, -1, i, items[i]);
            else
                for (int g = 0; g < items.Count; g++)
                {
                    var group = items.GetGroup(g);
                    Cell(group.HeaderContent, null);
                    for (int i = 0; i < group.Count; i++) Row(list, g, i, group[i]);
                }
        }

        void Row(ListView list, int g, int i, Cell cell)
        {
            int at = lines.Count;
            usable.Add((Action)(() => { if (g < 0) list.NotifyRowTapped(i, cell); else list.NotifyRowTapped(g, i, cell); }));
            int n = usable.Count;
            var mine = new List<string>();
            Cell(cell, mine);
            lines.Insert(at, $"[{n}] " + string.Join(" | ", mine));
        }

        void Cell(Cell cell, List<string> summary)
        {
            if (cell is ViewCell vc) Walk(vc.View, summary);
            else if (cell is TextCell tc)
                foreach (var t in new[] { tc.Text, tc.Detail }.Where(t => !string.IsNullOrEmpty(t)))
                    if (summary != null) summary.Add(t); else lines.Add(t);
        }

        // The name a person would know an image by: its file, or its resource (found in the
        // closure ImageSource.FromResource makes); "(missing)" when that resource is not there.
        static string Image(ImageSource source) => source switch
        {
            FileImageSource f => f.File,
            StreamImageSource s => Resource(s.Stream?.Target, 0),
            UriImageSource u => u.Uri.ToString(),
            null => "-",
            _ => "?"
        };

        static string Resource(object target, int depth)
        {
            if (target == null || depth > 3) return "?";
            string name = null;
            Assembly assembly = null;
            foreach (var f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var v = f.GetValue(target);
                if (v is string s) name = s;
                else if (v is Assembly a) assembly = a;
                else if (v is Delegate d && name == null) name = Resource(d.Target, depth + 1);
            }
            if (name == null) return "?";
            var parts = name.Split('.');
            string shortName = parts.Length > 2 ? parts[parts.Length - 2] + "." + parts[parts.Length - 1] : name;
            return shortName + (assembly != null && assembly.GetManifestResourceInfo(name) == null ? " (missing)" : "");
        }
    }
}
