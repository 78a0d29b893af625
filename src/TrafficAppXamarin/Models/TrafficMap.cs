/*
 * Adds a public ClusterPins method that forwards to the clustered map's own ClusterPins.
 */
using Xamarin.Forms.GoogleMaps.Clustering;

namespace TrafficAppXamarin.Models
{
    public class TrafficMap : ClusteredMap
    {
        public void ClusterPins()
        {
            base.ClusterPins();
        }
    }
}
