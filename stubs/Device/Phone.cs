// Stand-in for the phone's screen and touch, headless. The screen is the top modal page, else
// the flyout when it is shown, else the Detail's current page, written as text: its title, its
// toolbar items, then in order each visible label, entry (its x:Name, then its text or
// placeholder), button and list row. Commands:
//   menu, tap TEXT, type NAME TEXT, swipe TEXT, refresh, back, offline, online
// While an alert is shown, any line answers it: its accept word accepts, anything else cancels.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Device
{
    public class Phone
    {
        readonly List<(string Text, Action Touch)> targets = new List<(string, Action)>();
        bool busy;

        public FormsAppCompatActivity Activity { get; }
        public AlertArguments Alert { get; private set; }

        public Phone()
        {
            FormsAppCompatActivity.AlertHandler = alert => Alert = alert;
            Activity = (FormsAppCompatActivity)Android.App.Activity.Launch(Assembly.Load("TelsaRia.Droid"));
        }

        FlyoutPage Flyout => Activity.Application.MainPage as FlyoutPage;

        public Page Shown
        {
            get
            {
                var page = Activity.TopPage();
                if (page == Flyout?.Detail && Flyout.IsPresented)
                    return Flyout.Flyout;
                return (page as NavigationPage)?.CurrentPage ?? page;
            }
        }

        public string Screen()
        {
            if (Alert != null)
                return "!! " + Alert.Title + ": " + Alert.Message + " [" + string.Join(" / ", new[] { Alert.Accept, Alert.Cancel }.Where(a => a != null)) + "]";
            var page = Shown;
            var lines = new List<string> { "== " + (page.Title ?? page.GetType().Name) + " ==" };
            targets.Clear();
            busy = false;
            foreach (var item in page.ToolbarItems)
            {
                lines.Add("[" + item.Text + "]" + (item.IsEnabled ? "" : " (disabled)"));
                if (item.IsEnabled)
                    targets.Add((item.Text, ((IMenuItemController)item).Activate));
            }
            Write(page, page, lines);
            return string.Join(Environment.NewLine, lines);
        }

        void Write(Element element, Page page, List<string> lines)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Label label:
                    string text = label.FormattedText?.ToString() ?? label.Text;
                    if (!string.IsNullOrEmpty(text))
                        lines.Add(text);
                    return;
                case Entry entry:
                    string name = page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).FirstOrDefault(f => f.GetValue(page) == entry)?.Name;
                    lines.Add(name + ": " + (string.IsNullOrEmpty(entry.Text) ? "(" + entry.Placeholder + ")" : entry.Text));
                    return;
                case Button button:
                    lines.Add("[" + button.Text + "]" + (button.IsEnabled ? "" : " (disabled)"));
                    if (button.IsEnabled)
                        targets.Add((button.Text, button.SendClicked));
                    return;
                case ActivityIndicator indicator:
                    busy |= indicator.IsRunning;
                    return;
                case RefreshView refresh:
                    busy |= refresh.IsRefreshing;
                    break;
                case ListView list:
                    var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    for (int i = 0; i < cells.Count; i++)
                    {
                        int index = i;
                        var cell = cells[i];
                        var row = new List<string>();
                        Write(cell, page, row);
                        lines.Add("- " + string.Join(" ", row));
                        targets.Add((string.Join(" ", row), () => list.NotifyRowTapped(index, cell)));
                    }
                    return;
                case Grid grid:
                    var columns = new List<string>();
                    foreach (var child in grid.Children)
                        Write(child, page, columns);
                    if (columns.Count > 0)
                        lines.Add(string.Join(" ", columns));
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                Write(child, page, lines);
        }

        /// <summary>
        /// Runs one command, waits for the app to settle, and gives the screen (or the alert).
        /// </summary>
        public async Task<string> Do(string command)
        {
            string problem = Run(command);
            if (problem != null)
                return problem;
            await Settle();
            return Screen();
        }

        string Run(string command)
        {
            Screen();
            if (Alert != null)
            {
                var alert = Alert;
                Alert = null;
                alert.SetResult(string.Equals(command, alert.Accept, StringComparison.OrdinalIgnoreCase));
                return null;
            }
            string[] words = command.Split(' ', 2);
            string argument = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "menu":
                    Flyout.IsPresented = true;
                    return null;
                // A tap goes to the first enabled toolbar item, button or list row whose shown
                // text contains the argument, ignoring case, rather than to a point on the screen.
                case "tap":
                    var target = targets.FirstOrDefault(t => t.Text?.Contains(argument, StringComparison.OrdinalIgnoreCase) == true);
                    if (target.Touch == null)
                        return "nothing to tap: " + argument;
                    target.Touch();
                    return null;
                // The whole text is set at once, so TextChanged fires a single time with all of
                // it, unlike a keyboard, which changes the text one character at a time.
                case "type":
                    string[] nameAndText = argument.Split(' ', 2);
                    var field = Shown.GetType().GetField(nameAndText[0], BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                    if (!(field?.GetValue(Shown) is Entry entry))
                        return "no entry named " + nameAndText[0];
                    entry.Text = nameAndText.Length > 1 ? nameAndText[1] : "";
                    return null;
                // The first swipe item, from either side, of the first row whose label matches is
                // invoked directly, with no gesture.
                case "swipe":
                    var list = Shown.Descendants().OfType<ListView>().FirstOrDefault();
                    var cell = list == null ? null : ((ITemplatedItemsView<Cell>)list).TemplatedItems.FirstOrDefault(c =>
                        c.Descendants().OfType<Label>().Any(l => l.Text?.Contains(argument, StringComparison.OrdinalIgnoreCase) == true));
                    var swipeItem = cell?.Descendants().OfType<SwipeView>().SelectMany(s => s.LeftItems.Concat(s.RightItems)).OfType<SwipeItem>().FirstOrDefault();
                    if (swipeItem == null)
                        return "nothing to swipe: " + argument;
                    swipeItem.OnInvoked();
                    return null;
                // Refreshing only sets IsRefreshing, with no pull gesture.
                case "refresh":
                    var refreshView = Shown.Descendants().OfType<RefreshView>().FirstOrDefault();
                    if (refreshView == null)
                        return "nothing to refresh";
                    refreshView.IsRefreshing = true;
                    return null;
                case "back":
                    Activity.OnBackPressed();
                    return null;
                case "offline":
                case "online":
                    Connectivity.NetworkAccess = words[0] == "online" ? NetworkAccess.Internet : NetworkAccess.None;
                    return null;
                default:
                    return "commands: menu, tap TEXT, type NAME TEXT, swipe TEXT, refresh, back, offline, online, quit";
            }
        }

        /// <summary>
        /// Waits until an alert shows, or the screen has stayed the same and idle for a while.
        /// </summary>
        public async Task Settle()
        {
            string last = null;
            for (int quiet = 0, polls = 0; quiet < 8 && polls < 300 && Alert == null; polls++)
            {
                await Task.Delay(40);
                string now = Screen();
                quiet = now == last && !busy ? quiet + 1 : 0;
                last = now;
            }
        }
    }
}
