/*
 * Stores device locations; besides the generic get, add and async update, it has a synchronous
 * bulk update that returns success, a switch for storing the user's location, and queries by user
 * or by permission.
 */
using System.Collections.Generic;
using Welsarex.Asgard.Backend.Models.DTO;

namespace Finetuner.Repositories.LocationRepository
{
    public interface ILocationRepository : IRepository<DeviceLocation>
    {
        bool Update(List<DeviceLocation> newDeviceLocations);
        bool CanStoreUserLocation();
        void EnableStoringUserLocation(bool value);
        IEnumerable<DeviceLocation> GetAllLocationsForUserDevices(long userId);
        IEnumerable<DeviceLocation> GetAllDevicesLocationWithAppropriatePermissions();
    }
}
