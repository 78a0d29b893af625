/*
 * Code-behind for the incident detail page. The main constructor binds the given view model,
 * centres the map within 5 km of the incident, turns on traffic and adds a marker. The
 * parameterless constructor binds a blank incident instead.
 */
using Xamarin.Forms;
using TrafficAppXamarin.Models;
using TrafficAppXamarin.ViewModels;

namespace TrafficAppXamarin.Views
{
    public partial class ItemDetailPage : ContentPage
    {
        TrafficIncidentDetailViewModel viewModel;

        public ItemDetailPage(TrafficIncidentDetailViewModel viewModel)
        {
            InitializeComponent();

            // The map setup below reads viewModel.Item, so Item must not be null.
            BindingContext = this.viewModel = viewModel;

            var position = new Xamarin.Forms.GoogleMaps.Position(viewModel.Item.Latitude, viewModel.Item.Longitude);
            Map.MoveToRegion(Xamarin.Forms.GoogleMaps.MapSpan.FromCenterAndRadius(position, Xamarin.Forms.GoogleMaps.Distance.FromMeters(5000)), true);
            Map.IsTrafficEnabled = true;
            // The marker icon is the bundled image named by Item.IconName, with an empty label.
            Map.Pins.Add(new Xamarin.Forms.GoogleMaps.Pin
            {
                Position = position,
                Label = "",
                Icon = Xamarin.Forms.GoogleMaps.BitmapDescriptorFactory.FromBundle(viewModel.Item.IconName)
            });

            BannerAd.IsVisible = true;
            BannerAd.AdsId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
        }

        /// <summary>
        /// Binds a new, empty TrafficIncident, so the map, marker and banner advert are left unset.
        /// </summary>
        public ItemDetailPage()
        {
            InitializeComponent();

            var item = new TrafficIncident();

            viewModel = new TrafficIncidentDetailViewModel(item);
            BindingContext = viewModel;
        }
    }
}
