/*
 * Code-behind for the map tab. Each time it appears it shows a pin for every loaded incident,
 * asks the map to cluster them and sends "READY".
 */
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace TrafficAppXamarin.Views
{
    public partial class MapPage : ContentPage
    {
        public MapPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            Map.Pins.Clear();
            foreach (var item in App.viewModel.Items)
            {
                Map.Pins.Add(new Pin
                {
                    Position = new Position(item.Latitude, item.Longitude),
                    Label = item.Title,
                    Icon = BitmapDescriptorFactory.FromBundle(item.IconName)
                });
            }
            Map.ClusterPins();

            MessagingCenter.Send(this, "READY");
        }
    }
}
