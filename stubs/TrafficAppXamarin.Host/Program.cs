/*
 * Stand-in for the phone platform that hosts the app: sets the feed URL and the user's position
 * from its arguments, starts App, prints the visible page as text and takes typed taps from
 * standard input (open N, refresh, back, map, list, show, quit).
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps.Clustering;
using MarcTron.Plugin.Controls;
using TrafficAppXamarin.Views;

namespace TrafficAppXamarin.Host
{
    /// <summary>
    /// Parses LATITUDE,LONGITUDE with the invariant culture, so a decimal point is expected
    /// whatever the machine's locale is. After each accepted command the main loop is drained. If
    /// the visible page changed, the host sends the disappearing and appearing events itself and
    /// drains the loop again before printing. A rejected command prints a message and is skipped.
    /// The printer walks the view tree, skips hidden views, and expands each ListView row from its
    /// item template.
    /// </summary>
    public static class Program
    {
        static TabbedPage tabs;

        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: TrafficAppXamarin.Host FEED_URL LATITUDE,LONGITUDE");
                return;
            }
            var position = args[1].Split(',').Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            App.FeedUrl = args[0];
            App.GetUserLocation = () => Task.FromResult(new Location(position[0], position[1]));

            HeadlessPlatform.Init();
            tabs = (TabbedPage)new App().MainPage;
            tabs.SendAppearing();
            HeadlessPlatform.Loop.RunUntilIdle();
            Print(Visible());

            string line;
            while ((line = Console.ReadLine()?.Trim()) != null && line != "quit")
            {
                var before = Visible();
                if (!Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
                    continue;
                HeadlessPlatform.Loop.RunUntilIdle();
                var after = Visible();
                if (after != before)
                {
                    before.SendDisappearing();
                    after.SendAppearing();
                    HeadlessPlatform.Loop.RunUntilIdle();
                }
                Print(after);
            }
        }

        static Page Visible() => tabs.CurrentPage is NavigationPage navigation ? navigation.CurrentPage : tabs.CurrentPage;

        static bool Run(string[] command)
        {
            var list = tabs.Children[0];
            switch (command.FirstOrDefault())
            {
                case "show":
                    return true;
                case "list":
                    tabs.CurrentPage = list;
                    return true;
                case "map":
                    tabs.CurrentPage = tabs.Children[1];
                    return true;
                case "back" when list.Navigation.NavigationStack.Count > 1 && tabs.CurrentPage == list:
                    list.Navigation.PopAsync();
                    return true;
                case "refresh" when Visible() is ItemsPage page:
                    ((IButtonController)page.FindByName<Button>("RefreshButton")).SendClicked();
                    return true;
                case "open" when Visible() is ItemsPage page && command.Length > 1 && int.TryParse(command[1], out var row):
                    var listView = page.FindByName<ListView>("ItemsListView");
                    var item = listView.ItemsSource.Cast<object>().ElementAtOrDefault(row - 1);
                    if (item == null)
                        break;
                    listView.SelectedItem = item;
                    return true;
            }
            Console.WriteLine($"cannot do '{string.Join(" ", command)}' here");
            return false;
        }

        static void Print(Page page)
        {
            Console.WriteLine($"===== {page.Title} =====");
            if (NavigationPage.GetTitleView(page) is View titleView)
                Print(titleView, "");
            Print(((ContentPage)page).Content, "");
            Console.WriteLine();
        }

        static void Print(View view, string indent)
        {
            if (!view.IsVisible)
                return;
            switch (view)
            {
                case Label label:
                    Console.WriteLine(indent + label.Text);
                    break;
                case Button button:
                    Console.WriteLine($"{indent}[{button.Text}]");
                    break;
                case BoxView box:
                    Console.WriteLine($"{indent}[box {Name(box.BackgroundColor)}]");
                    break;
                case AdView ad:
                    Console.WriteLine($"{indent}[ad view {ad.AdsId}]");
                    break;
                case Xamarin.Forms.GoogleMaps.Map map:
                    if (map is ClusteredMap clustered)
                        Console.WriteLine($"{indent}[map, clustering asked: {clustered.ClusterRequested}]");
                    if (map.Region != null)
                        Console.WriteLine($"{indent}[map centre {map.Region.Center.Latitude},{map.Region.Center.Longitude} radius {map.Region.Radius.Meters} m, {map.Region.LatitudeDegrees:0.###} x {map.Region.LongitudeDegrees:0.###} degrees, traffic {(map.IsTrafficEnabled ? "on" : "off")}]");
                    foreach (var pin in map.Pins)
                        Console.WriteLine($"{indent}[pin {pin.Position.Latitude},{pin.Position.Longitude} '{pin.Label}' icon {pin.Icon?.BundleName}]");
                    break;
                case ListView listView:
                    int row = 0;
                    foreach (var item in listView.ItemsSource ?? new object[0])
                    {
                        var cell = (ViewCell)listView.ItemTemplate.CreateContent();
                        cell.BindingContext = item;
                        Console.WriteLine($"{indent}{++row}.");
                        Print(cell.View, indent + "   ");
                    }
                    break;
                case ScrollView scrollView:
                    Print(scrollView.Content, indent);
                    break;
                case Layout<View> layout:
                    if (layout.BackgroundColor != Color.Default)
                        Console.WriteLine($"{indent}[band {Name(layout.BackgroundColor)}]");
                    foreach (var child in layout.Children)
                        Print(child, indent);
                    break;
            }
        }

        static string Name(Color colour) =>
            colour == Color.Red ? "red" : colour == Color.Orange ? "orange" : colour == Color.Green ? "green" : colour.ToHex();
    }
}
