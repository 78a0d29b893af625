/*
 * The app's jobs as the host runs them: App starts on the feed served by TestFeed, with the user
 * at 51.5,-0.12, and each test taps through its pages. Also the error paths the list rests on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps.Clustering;
using Xunit;
using TrafficAppXamarin.Host;
using TrafficAppXamarin.Models;
using TrafficAppXamarin.ViewModels;
using TrafficAppXamarin.Views;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TrafficAppXamarin.Tests
{
    /// <summary>
    /// Start points App at TestFeed and a fixed position, builds App, sends it appearing and drains
    /// the main loop. Each test then acts through the hooks the host uses (SendClicked,
    /// SelectedItem, CurrentPage, SendAppearing) and drains again before asserting. App.FeedUrl,
    /// App.GetUserLocation, TestFeed.Json and MessagingCenter are static and shared, which is why
    /// the assembly attribute turns off parallel test runs.
    /// </summary>
    public class AppTests
    {
        /// <summary>
        /// Titles come out as the type plus the latitude. Severities 1, 2 and 3 give the red,
        /// orange and green icons that the map test expects.
        /// </summary>
        static readonly string ThreeIncidents = TestFeed.Incidents(("Accident", 1, 51.506), ("Roadworks", 2, 51.5145), ("Congestion", 3, 51.5232));

        TabbedPage tabs;

        NavigationPage ListTab => (NavigationPage)tabs.Children[0];

        ListView ListView => ListTab.RootPage.FindByName<ListView>("ItemsListView");

        IEnumerable<TrafficIncident> Rows => ListView.ItemsSource.Cast<TrafficIncident>();

        /// <summary>
        /// The feed and location must be set before App is built and appears, because the first
        /// load reads both at fetch time.
        /// </summary>
        void Start(string feed)
        {
            TestFeed.Json = feed;
            App.FeedUrl = TestFeed.Url;
            App.GetUserLocation = () => Task.FromResult(new Location(51.5, -0.12));
            HeadlessPlatform.Init();
            tabs = (TabbedPage)new App().MainPage;
            // Appearing is what starts the first load. Without the drain that follows, the async
            // fetch would still be pending when Rows is read.
            tabs.SendAppearing();
            HeadlessPlatform.Loop.RunUntilIdle();
        }

        /// <summary>
        /// SendClicked runs the refresh command, whose async work finishes only inside
        /// RunUntilIdle.
        /// </summary>
        void Refresh()
        {
            ((IButtonController)ListTab.RootPage.FindByName<Button>("RefreshButton")).SendClicked();
            HeadlessPlatform.Loop.RunUntilIdle();
        }

        [Fact]
        public void StartListsTheFeedWithDistancesFromTheUser()
        {
            Start(ThreeIncidents);

            Assert.Equal(new[] { "Accident at 51.506", "Roadworks at 51.5145", "Congestion at 51.5232" }, Rows.Select(incident => incident.Title));
            // 0.41, 1.0 and 1.6 miles, rounded to whole miles.
            Assert.Equal(new[] { "0 miles away", "1 mile away", "2 miles away" }, Rows.Select(incident => incident.DistanceLabel));
        }

        [Fact]
        public void RefreshRereadsTheFeed()
        {
            Start(ThreeIncidents);
            var updates = 0;
            // This counts every UPDATE sent by any view model; one refresh should send exactly
            // one.
            MessagingCenter.Subscribe<TrafficIncidentsViewModel>(this, "UPDATE", sender => updates++);

            TestFeed.Json = TestFeed.Incidents(("Flooding", 2, 51.52));
            Refresh();
            // The handler is removed before the asserts, so a failing assert cannot leave it
            // counting messages in later tests.
            MessagingCenter.Unsubscribe<TrafficIncidentsViewModel>(this, "UPDATE");

            Assert.Equal(new[] { "Flooding at 51.52" }, Rows.Select(incident => incident.Title));
            Assert.Equal(1, updates);
            Assert.StartsWith("Last updated ", ListTab.RootPage.FindByName<Label>("TitleLabelLastUpdate").Text);
        }

        [Fact]
        public void SelectingARowOpensItsDetailPage()
        {
            Start(ThreeIncidents);
            var incident = Rows.ElementAt(1);

            // Setting SelectedItem stands in for a tap. The detail page arrives through
            // navigation, so the loop is drained first.
            ListView.SelectedItem = incident;
            HeadlessPlatform.Loop.RunUntilIdle();

            var detail = Assert.IsType<ItemDetailPage>(ListTab.CurrentPage);
            Assert.Same(incident, ((TrafficIncidentDetailViewModel)detail.BindingContext).Item);
            Assert.Equal("Roadworks at 51.5145", detail.Title);
            var map = detail.FindByName<Xamarin.Forms.GoogleMaps.Map>("Map");
            // The longitude is -0.12 because TestFeed gives every incident that longitude.
            Assert.Equal((51.5145, -0.12), (map.Region.Center.Latitude, map.Region.Center.Longitude));
            Assert.Equal(5000, map.Region.Radius.Meters);
            Assert.True(map.IsTrafficEnabled);
            Assert.Equal("usroadworkorange.png", Assert.Single(map.Pins).Icon.BundleName);
            Assert.Null(ListView.SelectedItem);
        }

        [Fact]
        public void MapTabShowsAPinPerIncident()
        {
            Start(ThreeIncidents);
            var ready = 0;
            MessagingCenter.Subscribe<MapPage>(this, "READY", sender => ready++);

            // The test sends appearing itself, as the host does after a page change. MapPage adds
            // its pins and sends READY without awaiting, so no drain is needed.
            tabs.CurrentPage = tabs.Children[1];
            tabs.CurrentPage.SendAppearing();
            MessagingCenter.Unsubscribe<MapPage>(this, "READY");

            var map = tabs.CurrentPage.FindByName<ClusteredMap>("Map");
            // Pins follow the feed's order, and their icons follow type and severity: Accident 1,
            // Roadworks 2, Congestion 3.
            Assert.Equal(new[] { "usambulancered.png", "usroadworkorange.png", "uscongestiongreen.png" }, map.Pins.Select(pin => pin.Icon.BundleName));
            Assert.Equal(new[] { 51.506, 51.5145, 51.5232 }, map.Pins.Select(pin => pin.Position.Latitude));
            Assert.True(map.ClusterRequested);
            Assert.Equal(1, ready);
        }

        [Fact]
        public void UnreachableFeedKeepsTheList()
        {
            Start(ThreeIncidents);

            // The port was free a moment ago, so the request fails. The view model catches the
            // failure and the three rows stay.
            App.FeedUrl = $"http://127.0.0.1:{TestFeed.FreePort()}/";
            Refresh();

            Assert.Equal(3, Rows.Count());
        }

        [Fact]
        public void EmptyFeedLoadsAgainOnTheNextAppearing()
        {
            // An empty array is a valid feed and loads as zero rows, not as an error.
            Start("[]");
            Assert.Empty(Rows);

            TestFeed.Json = ThreeIncidents;
            // Disappearing and then appearing again starts another load, which reads the Json that
            // was just changed.
            tabs.SendDisappearing();
            tabs.SendAppearing();
            HeadlessPlatform.Loop.RunUntilIdle();

            Assert.Equal(3, Rows.Count());
        }
    }
}
