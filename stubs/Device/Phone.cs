// Stand-in for the phone the app runs on: starts the app as Android's MainActivity loads it
// (new App()), registers the phone's services, sends pages their Appearing/Disappearing, and
// shows the shown page as numbered lines of text that commands refer to (a renderer's stand-in).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Connectivity;
using Plugin.Permissions;
using sydeNo.Mobile;
using sydeNo.Mobile.Shared;
using sydeNo.Mobile.Shared.Contract;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Internals;

namespace sydeNo.Device
{
    public class Phone : IDisposable
    {
        public readonly UiLoop Loop = new UiLoop();
        public App App { get; private set; }
        public List<Uri> OpenedUris => platform.OpenedUris;

        readonly PlatformServices platform;
        readonly PhoneServices services;
        readonly List<object> alerts = new List<object>();
        List<Page> shown = new List<Page>();
        List<object> targets = new List<object>();
        List<Row> rows = new List<Row>(); // the list row each line stands in, if any
        Row row;

        Phone(string dataDir, string smsInbox)
        {
            Directory.CreateDirectory(dataDir);
            platform = new PlatformServices(Loop, dataDir);
            services = new PhoneServices(smsInbox);
        }

        /// <summary>Starts the app with the phone's data folder and the SMS inbox it reads.</summary>
        public static Phone Start(string dataDir, string smsInbox)
        {
            var phone = new Phone(dataDir, smsInbox);
            phone.Loop.Invoke(() =>
            {
                Xamarin.Forms.Device.PlatformServices = phone.platform;
                Xamarin.Forms.Device.Info = new PhoneInfo();
                DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
                DependencyService.RegisterSingleton<IDeserializer>(new PropertiesFile(dataDir));
                DependencyService.RegisterSingleton<IGetAppHashKey>(phone.services);
                DependencyService.RegisterSingleton<IListenToSmsRetriever>(phone.services);
                DependencyService.RegisterSingleton<ILocSettings>(phone.services);
                // Alerts and action sheets do not appear as dialogs, as they would on Android.
                // They are kept in alerts and listed at the end of the screen text. They stay
                // open, with their tasks waiting, until an answer command settles the newest one.
                MessagingCenter.Subscribe<Page, AlertArguments>(phone, Page.AlertSignalName, (p, a) => phone.alerts.Add(a));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(phone, Page.ActionSheetSignalName, (p, a) => phone.alerts.Add(a));
                CrossPermissions.Current.Reset();
                phone.App = new App();
                return 0;
            });
            // On Android, renderers send Appearing and Disappearing as pages attach and detach.
            // Here the pages on screen are compared with the last list after each posted item that
            // leaves the queue empty. A page change is therefore noticed only once the UI thread
            // has nothing else waiting.
            phone.Loop.Idle = phone.SendLifecycle;
            phone.Loop.Invoke(() => { phone.SendLifecycle(); return 0; });
            return phone;
        }

        public void Dispose()
        {
            Loop.Invoke(() =>
            {
                MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
                MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
                return 0;
            });
            services.Stop.Cancel();
            Loop.Stop();
        }

        /// <summary>The pages on screen, from the app's main page down to the one shown.</summary>
        List<Page> Chain()
        {
            var chain = new List<Page>();
            for (var page = App.MainPage; page != null; page = (page as NavigationPage)?.CurrentPage ?? (page as FlyoutPage)?.Detail)
                chain.Add(page);
            return chain;
        }

        /// <summary>What a phone's platform does when pages come and go.</summary>
        void SendLifecycle()
        {
            var chain = Chain();
            foreach (var page in chain.Concat(chain.OfType<FlyoutPage>().Select(f => f.Flyout)))
                page.IsPlatformEnabled = true; // as a renderer does: alerts are shown from then on
            foreach (var page in Enumerable.Reverse(shown).Where(p => !chain.Contains(p)))
                page.SendDisappearing();
            foreach (var page in chain.Where(p => !shown.Contains(p)))
                page.SendAppearing();
            shown = chain;
        }

        /// <summary>The shown page (or the open side menu) and the pending alerts, for telling changes apart.</summary>
        public object ShownState() => Loop.Invoke(() => (object)(ShownPage(), alerts.Count));

        Page ShownPage()
        {
            var chain = Chain();
            var menu = chain.OfType<FlyoutPage>().FirstOrDefault();
            return menu != null && menu.IsPresented ? menu.Flyout : chain.Last();
        }

        #region screen
        StringBuilder text;
        int depth;

        public string Screen() => Loop.Invoke(Render);

        /// <summary>
        /// Where Android draws native views, this lists the shown page as numbered text lines. The
        /// same pass rebuilds targets and rows, so the numbers a command uses mean what the latest
        /// rendering showed.
        /// </summary>
        string Render()
        {
            targets = new List<object>();
            rows = new List<Row>();
            row = null;
            text = new StringBuilder();
            depth = 0;
            var page = ShownPage();
            text.AppendLine("== " + page.Title + " ==");
            foreach (var item in page.ToolbarItems)
                Line(item, "[toolbar " + (item.Text ?? (item.IconImageSource as FileImageSource)?.File) + "]");
            Walk(page);
            foreach (var alert in alerts)
                Line(alert, alert is AlertArguments a
                    ? "ALERT " + a.Title + ": " + a.Message + (a.Accept != null ? " [" + a.Accept + "]" : "") + " [" + a.Cancel + "]"
                    : "ACTION SHEET " + ((ActionSheetArguments)alert).Title + ": " + string.Join(" ", ((ActionSheetArguments)alert).Buttons.Append(((ActionSheetArguments)alert).Cancel).Select(b => "[" + b + "]")));
            return text.ToString();
        }

        void Line(object target, string line)
        {
            targets.Add(target);
            rows.Add(row);
            text.Append(' ', depth * 2).Append(targets.Count).Append(". ").AppendLine(line);
        }

        /// <summary>
        /// A view without a case here is not drawn itself, and only its logical children are
        /// walked. A visual element whose IsVisible is false hides its whole subtree.
        /// </summary>
        void Walk(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Label label:
                    var labelText = label.Text ?? label.FormattedText?.ToString();
                    if (!string.IsNullOrEmpty(labelText))
                        Line(label, labelText + (label.GestureRecognizers.OfType<TapGestureRecognizer>().Any() ? " (tap)" : ""));
                    return;
                case Entry entry:
                    Line(entry, "entry" + (entry.IsReadOnly ? " (read only)" : "") + (entry.IsEnabled ? "" : " (disabled)") + " [" + entry.Placeholder + "]: " + entry.Text);
                    return;
                case Editor editor:
                    Line(editor, "editor" + (editor.IsEnabled ? "" : " (disabled)") + " [" + editor.Placeholder + "]: " + editor.Text);
                    return;
                case SearchBar search:
                    Line(search, "search [" + search.Placeholder + "]: " + search.Text);
                    return;
                case Button button:
                    Line(button, "[" + button.Text + "]" + (button.IsEnabled ? "" : " (disabled)"));
                    return;
                case ImageButton imageButton:
                    Line(imageButton, "[image button]");
                    return;
                case Image image:
                    if (image.Source is UriImageSource uri && uri.Uri != null)
                        Line(image, "image " + uri.Uri);
                    return;
                case Switch toggle:
                    Line(toggle, "switch " + (toggle.IsToggled ? "on" : "off"));
                    return;
                case TimePicker time:
                    Line(time, "time " + time.Time.ToString(@"hh\:mm"));
                    return;
                case ActivityIndicator busy:
                    if (busy.IsRunning)
                        Line(busy, "(busy)");
                    return;
                // A map becomes a single line that lists its pins to six decimal places. No map is
                // drawn.
                case Map map:
                    Line(map, "map" + string.Concat(map.Pins.Select(p => string.Format(CultureInfo.InvariantCulture, ", pin {0} at {1:0.000000}, {2:0.000000}{3}",
                        p.Label, p.Position.Latitude, p.Position.Longitude, p.IsDraggable ? " (draggable)" : ""))));
                    return;
                case ListView list:
                    if (list.IsPullToRefreshEnabled)
                        Line(list, "list (pull to refresh)");
                    var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    for (var i = 0; i < cells.Count; i++)
                    {
                        var cell = cells[i];
                        row = new Row(list, cell.BindingContext);
                        Line(row, cell is TextCell textCell ? "row: " + textCell.Text : "row");
                        depth++;
                        if (cell is ViewCell viewCell)
                            Walk(viewCell.View);
                        depth--;
                        row = null;
                    }
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                Walk(child);
        }

        class Row
        {
            public Row(ListView list, object item) { List = list; Item = item; }
            public ListView List { get; }
            public object Item { get; }
        }
        #endregion

        #region commands
        /// <summary>Runs one typed command on the UI thread; returns what it has to say, if anything.</summary>
        public string Command(string command) => Loop.Invoke(() =>
        {
            Render();
            var words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return null;
            var index = words.Length > 1 && int.TryParse(words[1], out var n) && n >= 1 && n <= targets.Count ? n - 1 : -1;
            var target = index < 0 ? null : words[0] == "select" ? rows[index] : targets[index];
            var rest = words.Length > 2 ? words[2] : "";
            switch (words[0], target)
            {
                case ("type", Entry entry) when entry.IsReadOnly:
                    return "read only";
                case ("type", VisualElement element) when !element.IsEnabled:
                    return "disabled";
                case ("type", InputView input):
                    // Unlike a keyboard, which types key by key, the whole text is set in one step
                    // after being cut to MaxLength. TextChanged is therefore raised once rather
                    // than once per character.
                    input.Text = rest.Substring(0, Math.Min(rest.Length, input.MaxLength));
                    return null;
                case ("type", TimePicker time):
                    time.Time = TimeSpan.Parse(rest, CultureInfo.InvariantCulture);
                    return null;
                case ("tap", VisualElement element) when !element.IsEnabled:
                    return "disabled";
                case ("tap", IButtonController button):
                    button.SendClicked();
                    return null;
                case ("tap", ToolbarItem item):
                    ((IMenuItemController)item).Activate();
                    return null;
                case ("tap", Label label):
                    foreach (var tap in label.GestureRecognizers.OfType<TapGestureRecognizer>())
                        tap.SendTapped(label);
                    return null;
                case ("toggle", Switch toggle):
                    toggle.IsToggled = !toggle.IsToggled;
                    return null;
                case ("select", Row row):
                    row.List.SelectedItem = row.Item;
                    return null;
                case ("refresh", ListView list):
                    ((IListViewController)list).SendRefreshing();
                    return null;
                case ("map", Map map):
                    map.SendMapClicked(ParsePosition(rest));
                    return null;
                // Unlike a finger on a real map, this always drags the first pin, whichever pin
                // the user meant.
                case ("drag", Map map) when map.Pins.Count > 0:
                    map.SendPinDragEnd(map.Pins[0], ParsePosition(rest));
                    return null;
                case ("back", _):
                    var presented = Chain().OfType<FlyoutPage>().FirstOrDefault(m => m.IsPresented);
                    if (presented != null)
                        presented.IsPresented = false;
                    else
                        App.MainPage.SendBackButtonPressed();
                    return null;
                case ("menu", _):
                    var menu = Chain().OfType<FlyoutPage>().FirstOrDefault();
                    if (menu == null)
                        return "no menu here";
                    menu.IsPresented = true;
                    return null;
                case ("answer", _) when alerts.Count > 0:
                    return Answer(command.Trim().Substring("answer".Length).Trim());
                case ("offline", _):
                    CrossConnectivity.Current.SetOffline(true);
                    return null;
                case ("online", _):
                    CrossConnectivity.Current.SetOffline(false);
                    return null;
            }
            return "commands: type N TEXT, tap N, toggle N, select N, refresh N, map N LAT LNG, drag N LAT LNG, back, menu, answer BUTTON, offline, online, quit";
        });

        static Position ParsePosition(string text)
        {
            var parts = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            return new Position(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
        }

        string Answer(string button)
        {
            var alert = alerts.Last();
            switch (alert)
            {
                case AlertArguments a when button == a.Accept || button == a.Cancel:
                    alerts.Remove(a);
                    a.SetResult(button == a.Accept);
                    return null;
                case ActionSheetArguments s when s.Buttons.Contains(button) || button == s.Cancel:
                    alerts.Remove(s);
                    s.SetResult(button);
                    return null;
            }
            return "no such button";
        }
        #endregion
    }

    /// <summary>The phone's own services that the app asks DependencyService for.</summary>
    class PhoneServices : IGetAppHashKey, IListenToSmsRetriever, ILocSettings
    {
        // The Android package name and a stand-in for the signing certificate
        const string PackageName = "com.sydeno.mobile";
        /// <summary>
        /// Android derives the hash from the app's real signing certificate. This fixed text takes
        /// the certificate's place, so the hash matches only messages that were made with this same
        /// text.
        /// </summary>
        const string Signature = "stand-in signing certificate";

        readonly string inbox;
        public readonly CancellationTokenSource Stop = new CancellationTokenSource();

        public PhoneServices(string inbox) { this.inbox = inbox; }

        /// <summary>As Android's SMS Retriever: SHA-256 of "package signature", 9 bytes in base64, 11 characters.</summary>
        public string GetAppHashKey() =>
            Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(PackageName + " " + Signature)), 0, 9).Substring(0, 11);

        /// <summary>Waits up to five minutes for the next SMS carrying the app's hash and publishes its code.</summary>
        public void ListenToSmsRetriever()
        {
            var hash = GetAppHashKey();
            long read = File.Exists(inbox) ? new FileInfo(inbox).Length : 0;
            var until = DateTime.UtcNow.AddMinutes(5);
            Task.Run(async () =>
            {
                while (DateTime.UtcNow < until && !Stop.IsCancellationRequested)
                {
                    if (File.Exists(inbox) && new FileInfo(inbox).Length > read)
                    {
                        using var stream = new FileStream(inbox, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        stream.Seek(read, SeekOrigin.Begin);
                        var messages = new StreamReader(stream).ReadToEnd();
                        read = stream.Length;
                        var sms = messages.Split('\n').FirstOrDefault(m => m.Contains(hash));
                        if (sms != null)
                        {
                            var code = Regex.Match(sms, @"\b\d{6}\b").Value;
                            await Task.Delay(1000, Stop.Token); // an SMS takes a moment to arrive
                            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => Utilities.Send(Events.SmsRecieved, code));
                            return;
                        }
                    }
                    await Task.Delay(200);
                }
            });
        }

        public void OpenSettings() => Console.WriteLine("settings: the location settings opened");
    }
}
