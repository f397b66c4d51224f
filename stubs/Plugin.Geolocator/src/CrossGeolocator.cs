// Stand-in for Plugin.Geolocator's CrossGeolocator: the phone's GPS receiver. This machine has none, so
// GetPositionAsync reports PositionUnavailable the way the plugin does when no fix can be had.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public enum GeolocationError
    {
        PositionUnavailable,
        Unauthorized
    }

    public class GeolocationException : Exception
    {
        public GeolocationException(GeolocationError error)
            : base("A geolocation error occurred: " + error)
        {
            Error = error;
        }

        public GeolocationError Error { get; }
    }

    public interface IGeolocator
    {
        /// <summary>Wanted accuracy in metres.</summary>
        double DesiredAccuracy { get; set; }
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new NoGpsGeolocator();
    }

    internal class NoGpsGeolocator : IGeolocator
    {
        public double DesiredAccuracy { get; set; } = 100;

        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            return Task.FromException<Position>(new GeolocationException(GeolocationError.PositionUnavailable));
        }
    }
}
