// Stand-in for Xamarin.Forms.Maps: a map view that holds its pins and the region moved to;
// nothing draws tiles.
using System;
using System.Collections.Generic;

namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            Longitude = Math.Min(Math.Max(longitude, -180.0), 180.0);
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public struct Distance
    {
        const double MetersPerMile = 1609.344;

        Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public static Distance FromMiles(double miles) => new Distance(miles * MetersPerMile);
    }

    public sealed class MapSpan
    {
        const double EarthRadiusMeters = 6371000.0;

        MapSpan(Position center, Distance radius)
        {
            Center = center;
            Radius = radius;
            // The span of latitude and longitude that the radius covers on each side of the centre.
            LatitudeDegrees = 2 * radius.Meters / EarthRadiusMeters * 180.0 / Math.PI;
            LongitudeDegrees = LatitudeDegrees / Math.Max(Math.Cos(center.Latitude * Math.PI / 180.0), 1e-6);
        }

        public Position Center { get; }
        public Distance Radius { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan(center, radius);
    }

    public class Pin
    {
        public Position Position { get; set; }
        public string Label { get; set; }
    }

    public class Map : View
    {
        public IList<Pin> Pins { get; } = new List<Pin>();

        public MapSpan VisibleRegion { get; private set; }

        /// <summary>
        /// Sets VisibleRegion at once, whereas in Xamarin.Forms.Maps it changes only after a
        /// renderer has moved the map.
        /// </summary>
        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan ?? throw new ArgumentNullException(nameof(mapSpan));
        }
    }
}
