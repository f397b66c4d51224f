/*
 * Contract for storing a Position for an owner and a list of device ids, a switch read by
 * CanStoreUserLocation and set by EnableStoringUserLocation, and an asynchronous fetch of device
 * locations for a user id.
 */
using Plugin.Geolocator.Abstractions;
using System.Collections.Generic;
using System.Threading.Tasks;
using Welsarex.Asgard.Backend.Models.DTO;
using Finetuner.Models;

namespace Finetuner.Services.Geolocation.LocationManagementService
{
    public interface ILocationManagementService
    {
		Task StoreLocation(long ownerId, List<long> deviceIds, Position position, FinetunerUser loggedInFinetunerUser);

		bool CanStoreUserLocation();

		void EnableStoringUserLocation(bool value);

		Task<IEnumerable<DeviceLocation>> GetAndSyncDevicesLocation(long loggedInUserId);
	}
}
