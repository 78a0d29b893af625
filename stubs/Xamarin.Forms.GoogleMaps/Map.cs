/*
 * Stand-in for the Xamarin.Forms.GoogleMaps map control, which NuGet does not serve here: the
 * members the app calls, keeping the region, traffic flag and pins for the host to show. Drawing
 * the map is the renderer's work and is not rebuilt.
 */
using System;
using System.Collections.Generic;

namespace Xamarin.Forms.GoogleMaps
{
    public class Map : View
    {
        public IList<Pin> Pins { get; } = new List<Pin>();

        public bool IsTrafficEnabled { get; set; }

        public MapSpan Region { get; private set; }

        public void MoveToRegion(MapSpan mapSpan, bool animate = true)
        {
            Region = mapSpan;
        }
    }

    public class Pin
    {
        public Position Position { get; set; }
        public string Label { get; set; }
        public BitmapDescriptor Icon { get; set; }
    }

    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public struct Distance
    {
        public double Meters { get; private set; }

        public static Distance FromMeters(double meters) => new Distance { Meters = meters };
    }

    public class MapSpan
    {
        // One degree of latitude is about 111,320 metres; a degree of longitude shrinks with the
        // cosine of the latitude.
        const double MetersPerDegree = 111320;

        public Position Center { get; private set; }
        public Distance Radius { get; private set; }
        public double LatitudeDegrees { get; private set; }
        public double LongitudeDegrees { get; private set; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            double latitudeDegrees = 2 * radius.Meters / MetersPerDegree;
            return new MapSpan
            {
                Center = center,
                Radius = radius,
                LatitudeDegrees = latitudeDegrees,
                LongitudeDegrees = latitudeDegrees / Math.Cos(center.Latitude * Math.PI / 180)
            };
        }
    }

    public class BitmapDescriptor
    {
        public string BundleName { get; set; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBundle(string bundleName) => new BitmapDescriptor { BundleName = bundleName };
    }
}

namespace Xamarin.Forms.GoogleMaps.Clustering
{
    public class ClusteredMap : Map
    {
        // Clustering itself is drawn by the renderer; this stand-in only records the request. The app
        // calls it through its own subclass.
        public bool ClusterRequested { get; private set; }

        protected void ClusterPins()
        {
            ClusterRequested = true;
        }
    }
}
