/*
 * The application: holds the shared incident list view model and the two settings the host may
 * replace (the feed URL and how the user's position is found), and opens on a tab of the incident
 * list, inside a navigation page, beside a tab with the map.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using TrafficAppXamarin.ViewModels;
using TrafficAppXamarin.Views;

namespace TrafficAppXamarin
{
    public class App : Application
    {
        public static TrafficIncidentsViewModel viewModel;

        public static string FeedUrl = "YOUR_TRAFFIC_FEED_URL";

        public static Func<Task<Location>> GetUserLocation = () => Geolocation.GetLocationAsync();

        public App()
        {
            MainPage = new TabbedPage
            {
                Children =
                {
                    new NavigationPage(new ItemsPage()) { Title = "Incidents" },
                    new MapPage { Title = "Map" }
                }
            };
        }
    }
}
