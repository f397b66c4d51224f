/*
 * Handles location work as a Welsarex IService: it gets the current position, stores a location
 * for a user's devices, switches and reports whether the user's location may be stored, and
 * fetches and syncs device locations.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Welsarex.Asgard.Backend.Models.DTO;
using Welsarex.Core;
using Plugin.Geolocator.Abstractions;

namespace Finetuner.Services.Geolocation
{
    public interface IGeolocationService: IService
    {
        Task<Position> GetCurrentLocation();
        Task StoreLocation(long userId, List<long> deviceIds);
        bool CanStoreUserLocation();
        void EnableStoringUserLocation(bool value);
        Task<IEnumerable<DeviceLocation>> GetAndSyncDevicesLocation();
    }
}
