/*
 * Live geolocation that combines the plugin locator, the location store and the user service.
 * StoreLocation takes a fresh fix and hands it, together with the logged-in user, to the
 * management service. Reads, the storing toggle and sync are passed straight through.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Finetuner.Abstractions;
using Welsarex.Asgard.Backend.Models.DTO;
using Plugin.Geolocator.Abstractions;
using Xamarin.Forms;
using Finetuner.Services.Geolocation.LocationManagementService;
using Finetuner.Services.Geolocation.GeoLocatorService;
using Finetuner.Services.UserService;

namespace Finetuner.Services.Geolocation
{
	public class GeolocationService : BaseGeolocationService, IGeolocationService
	{
		readonly IGeoLocatorService geoLocatorService;
		readonly ILocationManagementService locationManagementService;
		readonly IUserManagementService userManagementService;

		public GeolocationService(IGeoLocatorService geoLocatorService, ILocationManagementService locationManagementService, IUserManagementService userManagementService)
		{
			this.userManagementService = userManagementService;
			this.geoLocatorService = geoLocatorService;
			this.locationManagementService = locationManagementService;
		}

		public Task<Position> GetCurrentLocation()
		{
			return geoLocatorService.GetCurrentLocation();
		}

		public async Task StoreLocation(long ownerId, List<long> deviceIds)
		{
			// Each guard returns quietly: storing is disabled, permissions or settings are not
			// fulfilled, or no fix was obtained. Only a completed store raises
			// NotifyLocationStored.
			if (!CanStoreUserLocation()) return;

			var locationPermissions = DependencyService.Get<ILocationPermissions>();
			var isGranted = locationPermissions.AreAllLocationAcquieringConditionsFulfiled();
			if (!isGranted) return;

			// Can still throw LocationNotAcquiredException from the locator, which reaches the
			// caller.
			var position = await geoLocatorService.GetCurrentLocation();
			if (position == null) return;

			await locationManagementService.StoreLocation(ownerId, deviceIds, position, userManagementService.GetLoggedInUser());
			
			NotifyLocationStored();
		}


		public bool CanStoreUserLocation()
		{
			return locationManagementService.CanStoreUserLocation();
		}

		public void EnableStoringUserLocation(bool value)
		{
			locationManagementService.EnableStoringUserLocation(value);
		}

		public async Task<IEnumerable<DeviceLocation>> GetAndSyncDevicesLocation()
		{
			// Sync is always keyed by the logged-in user's Id, not by any device owner.
			return await locationManagementService.GetAndSyncDevicesLocation(userManagementService.GetLoggedInUser().Id);
		}
	}
}
