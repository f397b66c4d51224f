/*
 * Gets the device's current position as a Geolocator plugin Position.
 */
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Finetuner.Services.Geolocation.GeoLocatorService
{
    public interface IGeoLocatorService
    {
        Task<Position> GetCurrentLocation();
    }
}
