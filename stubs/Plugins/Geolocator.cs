// Stand-in for Plugin.Geolocator: the GPS fix comes from the environment variable
// DEVICE_LOCATION ("lat,lon"); without it there is no fix and GetPositionAsync throws.
using System;
using System.Globalization;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class GeolocationException : Exception
    {
        public GeolocationException(string message) : base(message)
        {
        }
    }

    public interface IGeolocator
    {
        Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading);
        Task<Position> GetPositionAsync(TimeSpan? timeout);
        Task<bool> StopListeningAsync();
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        static readonly Lazy<IGeolocator> implementation = new Lazy<IGeolocator>(() => new EnvironmentGeolocator());

        public static IGeolocator Current => implementation.Value;

        class EnvironmentGeolocator : IGeolocator
        {
            /// <summary>
            /// Returns true without starting any updates, where the real plugin starts listening
            /// for location changes.
            /// </summary>
            public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading)
            {
                return Task.FromResult(true);
            }

            /// <summary>
            /// The timeout is ignored here, whereas the real plugin stops waiting for a fix once it
            /// passes.
            /// </summary>
            public Task<Position> GetPositionAsync(TimeSpan? timeout)
            {
                var parts = (Environment.GetEnvironmentVariable("DEVICE_LOCATION") ?? "").Split(',');
                if (parts.Length != 2
                    || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                    || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
                {
                    return Task.FromException<Position>(new GeolocationException("No position fix."));
                }
                return Task.FromResult(new Position { Latitude = latitude, Longitude = longitude });
            }

            public Task<bool> StopListeningAsync()
            {
                return Task.FromResult(true);
            }
        }
    }
}
