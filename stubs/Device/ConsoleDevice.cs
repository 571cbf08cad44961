// Stands in for the phone and the Xamarin.Forms renderer: prints the shown page as text and acts on typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Microcharts.Forms;
using Plugin.Connectivity;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Media;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfSchedule.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DeviceStandIn
{
    public class ConsoleDevice
    {
        static ConsoleDevice s_current;
        readonly TextWriter _output;
        readonly MainLoop _loop = new MainLoop();
        Application _app;

        static ConsoleDevice()
        {
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(ConsoleDevice), Page.AlertSignalName, (_, alert) => s_current.Alert(alert));
        }

        public ConsoleDevice(TextWriter output)
        {
            _output = output;
            _loop.Error = ex => Print("ERROR: " + Describe(ex));
            _loop.AfterEach = EnablePages;
            s_current = this;
            // Device.OpenUri prints the address after BROWSER instead of opening a browser as a
            // phone does.
            Device.PlatformServices = new PlatformServices(_loop, uri => Print("BROWSER: " + uri));
            Plugin.DeviceOutput.Output = output;
        }

        // The text of the last screen printed.
        public string Screen { get; private set; }

        public void Start(Func<Application> createApp)
        {
            CrossConnectivity.Current.IsConnected = true;
            CrossGeolocator.Current.Position = null;
            CrossMedia.Current.PhotoPath = null;
            while (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAsync();
            RunCommand(() => _app = createApp());
        }

        public void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
                Execute(line);
        }

        // Runs one command line, then the app until it is idle, then prints the screen.
        public void Execute(string line)
        {
            line = Regex.Replace(line, @"(^|\s)#.*$", "").Trim();
            if (line.Length == 0)
                return;
            var parts = line.Split(' ', 2);
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            RunCommand(() => Command(parts[0], rest));
        }

        void RunCommand(Action action)
        {
            _loop.Post(_ => action(), null);
            if (!_loop.RunUntilIdle(TimeSpan.FromSeconds(30)))
                Print("BUSY");
            ShowScreen();
        }

        void Command(string verb, string rest)
        {
            switch (verb)
            {
                case "tap":
                    Tap(FindWithRow(rest, out var name), name);
                    break;
                case "set":
                    var set = Regex.Match(rest, @"^(\S+)(?:\s+(\d+)(?=\s+\S))?\s*(.*)$");
                    var row = set.Groups[2].Success ? int.Parse(set.Groups[2].Value) : (int?)null;
                    var field = Find(set.Groups[1].Value, row);
                    // A label names the field that follows it.
                    if (field is Label)
                        field = Reachable().SkipWhile(element => element != field).OfType<InputView>().FirstOrDefault();
                    SetValue(field, set.Groups[3].Value);
                    break;
                case "pick":
                    Pick(rest);
                    break;
                case "back":
                    Back();
                    break;
                case "open":
                    Open(rest);
                    break;
                case "offline":
                case "online":
                    CrossConnectivity.Current.IsConnected = verb == "online";
                    break;
                case "gps":
                    var numbers = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                    CrossGeolocator.Current.Position = new Position(numbers[0], numbers[1]);
                    break;
                case "photo":
                    CrossMedia.Current.PhotoPath = rest == "" ? null : rest;
                    break;
                case "show":
                    break;
                default:
                    throw new InvalidOperationException("unknown command " + verb);
            }
        }

        Page CurrentPage()
        {
            var page = _app.MainPage.Navigation.ModalStack.LastOrDefault() ?? _app.MainPage;
            while (page is NavigationPage navigation)
                page = navigation.CurrentPage;
            return page;
        }

        static PopupPage Popup => PopupNavigation.Instance.PopupStack.LastOrDefault();

        // Each page shown gets a platform, as a renderer gives it; alerts then reach the device.
        void EnablePages()
        {
            if (_app?.MainPage == null)
                return;
            var roots = new List<Page> { _app.MainPage };
            roots.AddRange(_app.MainPage.Navigation.ModalStack);
            roots.AddRange(PopupNavigation.Instance.PopupStack);
            foreach (var root in roots)
            {
                root.IsPlatformEnabled = true;
                if (root is NavigationPage navigation)
                    foreach (var page in navigation.Navigation.NavigationStack)
                        page.IsPlatformEnabled = true;
            }
        }

        void ShowScreen()
        {
            var lines = new List<string>();
            var page = CurrentPage();
            lines.Add($"=== {page.GetType().Name} \"{page.Title}\"");
            lines.AddRange(page.ToolbarItems.Select(item => Line("toolbar", item, item.Text ?? (item.IconImageSource as FileImageSource)?.File)));
            lines.AddRange(Lines(page));
            if (Popup != null)
            {
                lines.Add("--- popup " + Popup.GetType().Name);
                lines.AddRange(Lines(Popup));
            }
            Screen = string.Join(Environment.NewLine, lines);
            Print(Screen);
        }

        static IEnumerable<string> Lines(Page page)
        {
            foreach (var element in Visible(page))
            {
                if (element is ListView list)
                {
                    yield return Line("list", list, "");
                    var number = 0;
                    foreach (var cell in Rows(list))
                        yield return $"  {++number}. " + string.Join(" | ", Visible((cell as ViewCell)?.View).Select(e => Show(e).value).Where(text => !string.IsNullOrEmpty(text)));
                }
                else if (element is SfSchedule schedule)
                {
                    yield return Line("schedule", schedule, "");
                    var number = 0;
                    foreach (var appointment in Appointments(schedule))
                        yield return $"  {++number}. {appointment.Subject} {appointment.StartTime:dd-MM-yyyy}";
                }
                else if (Show(element) is (string kind, var value) && (element.StyleId != null || !string.IsNullOrEmpty(value)))
                    yield return Line(kind, element, value);
            }
        }

        static string Line(string kind, Element element, string value) =>
            kind + (element.StyleId == null ? "" : " " + element.StyleId) + ":" + (string.IsNullOrEmpty(value) ? "" : " " + value);

        static (string kind, string value) Show(Element element) => element switch
        {
            Label label => ("label", label.Text ?? label.FormattedText?.ToString()),
            Entry entry => ("entry", entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text),
            Editor editor => ("editor", editor.Text),
            Button button => ("button", button.Text),
            Switch toggle => ("switch", toggle.IsToggled ? "on" : "off"),
            Picker picker => ("picker", picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : ""),
            DatePicker date => ("date", date.Date.ToString("dd-MM-yyyy")),
            Image image => ("image", image.Source switch { FileImageSource file => file.File, UriImageSource uri => uri.Uri?.ToString(), null => "", var other => other.GetType().Name }),
            ChartView chart => ("chart", chart.Chart?.Entries == null ? "" : string.Join(", ", chart.Chart.Entries.Select(entry => entry.Label + "=" + (entry.ValueLabel ?? entry.Value.ToString(CultureInfo.InvariantCulture))))),
            WebView web => ("web", (web.Source as UrlWebViewSource)?.Url),
            _ => (null, null),
        };

        // The element and the visible elements under it, in order; a list's rows are not under it, its footer is.
        static IEnumerable<Element> Visible(Element element)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return element;
            IEnumerable<Element> children = element is ListView list ? new[] { list.FooterElement } : ((IElementController)element).LogicalChildren;
            foreach (var child in children)
                foreach (var descendant in Visible(child))
                    yield return descendant;
        }

        static IReadOnlyList<Cell> Rows(ListView list) => ((ITemplatedItemsView<Cell>)list).TemplatedItems;

        static List<ScheduleAppointment> Appointments(SfSchedule schedule) =>
            schedule.DataSource?.OfType<ScheduleAppointment>().ToList() ?? new List<ScheduleAppointment>();

        // What a finger can reach: the popup when one is open, else the page and its toolbar.
        IEnumerable<Element> Reachable()
        {
            if (Popup != null)
                return Visible(Popup);
            var page = CurrentPage();
            return page.ToolbarItems.Concat(Visible(page));
        }

        // By x:Name, by the text of a label, button or toolbar item, or by its kind or class when it has no name.
        static bool Matches(Element element, string name) =>
            element.StyleId == name || (element is MenuItem item ? item.Text : element is Label || element is Button ? Show(element).value : null) == name
            || element.StyleId == null && (Show(element).kind == name || element.GetType().Name == name);

        // With a row, the element inside that row of a visible list.
        Element Find(string name, int? row)
        {
            if (row == null)
                return Reachable().FirstOrDefault(element => Matches(element, name));
            return Reachable().OfType<ListView>().Select(list => Rows(list).ElementAtOrDefault(row.Value - 1) as ViewCell)
                .SelectMany(cell => Visible(cell?.View)).FirstOrDefault(element => Matches(element, name));
        }

        // "NAME ROW" when the last word is a number and that row holds NAME, else the whole text as NAME.
        Element FindWithRow(string text, out string name)
        {
            name = text;
            var words = text.Split(' ');
            Element found = null;
            if (words.Length > 1 && int.TryParse(words[^1], out var row))
                found = Find(string.Join(" ", words[..^1]), row);
            return found ?? Find(text, null) ?? throw new InvalidOperationException("nothing named " + text);
        }

        static void Tap(Element element, string name)
        {
            if (element is Button button)
                ((IButtonController)button).SendClicked();
            else if (element is MenuItem item)
                ((IMenuItemController)item).Activate();
            else if (element is ListView list)
                ((IListViewController)list).SendRefreshing();
            else
            {
                for (var target = element; target != null; target = target.Parent)
                {
                    if (target is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer recognizer)
                    {
                        recognizer.SendTapped(view);
                        return;
                    }
                }
                throw new InvalidOperationException("nothing to tap at " + name);
            }
        }

        static void SetValue(Element element, string value)
        {
            var (property, newValue) = element switch
            {
                InputView _ => (InputView.TextProperty, (object)value),
                Switch _ => (Switch.IsToggledProperty, value == "on"),
                Picker picker => (Picker.SelectedIndexProperty, picker.Items.IndexOf(value) is int index && index >= 0 ? index : throw new InvalidOperationException("no item " + value)),
                DatePicker _ => (DatePicker.DateProperty, DateTime.ParseExact(value, "dd-MM-yyyy", CultureInfo.InvariantCulture)),
                null => throw new InvalidOperationException("nothing to set"),
                _ => throw new InvalidOperationException("can't set " + element.StyleId),
            };
            ((IElementController)element).SetValueFromRenderer(property, newValue);
        }

        void Pick(string text)
        {
            var split = text.LastIndexOf(' ');
            var name = split < 0 ? text : text[..split];
            var row = int.Parse(text[(split + 1)..]);
            switch (Reachable().FirstOrDefault(element => element.StyleId == name))
            {
                case ListView list:
                    list.NotifyRowTapped(row - 1, Rows(list)[row - 1]);
                    break;
                case SfSchedule schedule:
                    schedule.SendCellTapped(Appointments(schedule)[row - 1]);
                    break;
                default:
                    throw new InvalidOperationException("no list named " + name);
            }
        }

        void Back()
        {
            if (Popup != null)
                Popup.SendBackgroundClick();
            else if (_app.MainPage.Navigation.ModalStack.LastOrDefault() is Page modal)
            {
                if (!modal.SendBackButtonPressed())
                    _app.MainPage.Navigation.PopModalAsync();
            }
            else
                _app.MainPage.SendBackButtonPressed();
        }

        void Open(string name)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
                .FirstOrDefault(t => t.Name == name && typeof(Page).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                ?? throw new InvalidOperationException("no page " + name);
            CurrentPage().Navigation.PushAsync((Page)Activator.CreateInstance(type));
        }

        static IEnumerable<Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
        }

        // The alert is shown, then its accept button (or its only button) is pressed.
        void Alert(AlertArguments alert)
        {
            Print($"ALERT: {alert.Title}: {alert.Message}");
            _loop.Post(_ => alert.SetResult(alert.Accept != null), null);
        }

        void Print(string text) => _output.WriteLine(text);

        static string Describe(Exception ex)
        {
            while ((ex is TargetInvocationException || ex is AggregateException) && ex.InnerException != null)
                ex = ex.InnerException;
            return ex.GetType().Name + ": " + ex.Message;
        }
    }
}
