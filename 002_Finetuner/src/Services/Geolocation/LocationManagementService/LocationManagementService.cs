/*
 * Keeps device locations consistent between the local repository and the backend. StoreLocation
 * writes freshly built locations locally first and pushes them when the backend is reachable.
 * GetAndSyncDevicesLocation merges backend and local entries, keeping the newer one per device. It
 * pushes the merge back when it differs from the backend, then saves it locally.
 * RestService.Instance is the shared backend client for the remote calls.
 */
using Finetuner.Exceptions;
using Finetuner.Comparers;
using Finetuner.Models;
using Finetuner.Repositories.LocationRepository;
using Finetuner.Services.DataStorage.RestService;
using Welsarex.Asgard.Backend.Models.DTO;
using Plugin.Geolocator.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Finetuner.Services.Geolocation.LocationManagementService
{
	public class LocationManagementService : ILocationManagementService
	{
		readonly ILocationRepository locationRepository;

		public LocationManagementService(ILocationRepository locationRepository)
		{
			this.locationRepository = locationRepository;
		}

		/// <summary>
		/// Union with the comparer drops entries it treats as equal; the loop then removes the
		/// older of two entries for one device. Example: device 5 is at 10:00 from the backend and
		/// 10:30 locally, so Compare is negative and the 10:00 entry goes. Only the first two
		/// entries per device are compared, and equal timestamps remove neither.
		/// </summary>
		static List<DeviceLocation> FilterServerAndCachedLocationByTimestamp(
			IEnumerable<DeviceLocation> backendLocations, IEnumerable<DeviceLocation> cachedDevicesLocation)
		{
			var union = new DeviceLocationTimestampDeviceIdComparer();
			var backendAndLocalHybridLocation = backendLocations
				.Union(cachedDevicesLocation, union).ToList();
			var filteredLocation = new List<DeviceLocation>(backendAndLocalHybridLocation);

			foreach (var deviceLocation in backendAndLocalHybridLocation)
			{
				var duplicationEntries = filteredLocation.Where(x => x.DeviceId == deviceLocation.DeviceId).ToList();
				if (duplicationEntries.Count <= 1) continue;

				var latestTimestampIndex = DateTime.Compare(duplicationEntries[0].Timestamp.Value, duplicationEntries[1].Timestamp.Value);
				if (latestTimestampIndex < 0)
				{
					filteredLocation.Remove(duplicationEntries[0]);
				}
				else if (latestTimestampIndex > 0)
					filteredLocation.Remove(duplicationEntries[1]);
			}
			return filteredLocation;
		}

		public async Task StoreLocation(long ownerId, List<long> deviceIds, Position position,
			FinetunerUser loggedInFinetunerUser)
		{
			var devicesLocation = Construct(deviceIds, position, loggedInFinetunerUser, ownerId);
			// The local write happens before any network step, so the new fix is kept even when
			// the upload is offline or fails. An empty list, for instance when the user observes
			// the owner, skips the backend.
			locationRepository.Update(devicesLocation);

			var backendIsReachable = await RestService.Instance.IsConnected();
			var shouldSyncBackend = backendIsReachable && devicesLocation.Any();

			if (shouldSyncBackend)
			{
				await UpdateOrStoreLocationsOnBackend(loggedInFinetunerUser.Id, devicesLocation);
			}

		}

		public bool CanStoreUserLocation()
		{
			return locationRepository.CanStoreUserLocation();
		}

		public void EnableStoringUserLocation(bool value)
		{
			locationRepository.EnableStoringUserLocation(value);
		}

		public async Task<IEnumerable<DeviceLocation>> GetAndSyncDevicesLocation(long loggedInUserId)
		{

			var backendLocations = new List<DeviceLocation>();
			// Local entries are read before the request so that a backend failure can fall back to
			// them. The failure is rethrown only when there is nothing local.
			var locallyStoredLocationsAllowedToAccess = GetAllDevicesLocationWithAppropriatePermissions();

			try
			{
				backendLocations = await GetLocationsFromBackend(loggedInUserId);
			}
			catch (Exception)
			{
				if (!locallyStoredLocationsAllowedToAccess.Any())
				{
					throw;
				}
			}

			var synchronizedLocations =
				await SyncAndReturnLocations(loggedInUserId, backendLocations, locallyStoredLocationsAllowedToAccess);

			// An empty result after merging means neither source had any location, which is
			// reported as a user-facing error.
			if (!synchronizedLocations.Any())
			{
				throw new GeneralException(Resource.AppResource.General_NoLocations_error,
					Resource.AppResource.DeviceFinderPage_NoLocation_error);
			}

			return synchronizedLocations;
		}

		public IEnumerable<DeviceLocation> GetAllDevicesLocationWithAppropriatePermissions()
		{
			return locationRepository.GetAllDevicesLocationWithAppropriatePermissions();
		}

		private async Task<List<DeviceLocation>> GetLocationsFromBackend(long loggedInUserId)
		{
			IEnumerable<DeviceLocation> backendDeviceLocations = null;
			var result = await RestService.TryAndHandleRemoteRequest(async () => await RestService.Instance.GetLocations(loggedInUserId));
			// Success requires Item1 to be a non-null location sequence. Otherwise Item2 supplies
			// the title and description for the thrown GeneralException.
			var resultSuccess = result.Item1 is IEnumerable<DeviceLocation> deviceLocations
				&& (backendDeviceLocations = deviceLocations) != null;

			if (resultSuccess)
			{
				return backendDeviceLocations as List<DeviceLocation>;
			}
			throw new GeneralException(result.Item2.Title, result.Item2.Description);
		}

		async Task UpdateDeviceLocationsOnTheBackend(List<DeviceLocation> devicesLocation, long loggedInUserId)
		{
			await RestService.TryAndHandleRemoteRequest(async () => await RestService.Instance.UpdateLocation(loggedInUserId, devicesLocation));
		}

		private List<DeviceLocation> Construct(List<long> deviceIds, Position position,
			FinetunerUser loggedInFinetunerUser, long ownerId)
		{
			var deviceLocations = new List<DeviceLocation>();
			foreach (var deviceId in deviceIds)
			{
				// The role lookup uses ownerId, not deviceId, so it gives the same answer for
				// every device. If the user is an Observer of that owner, every device is skipped
				// and the list comes back empty.
				var isLoggedInUserObserverOfTheDevice = loggedInFinetunerUser.Permissions?.FirstOrDefault(perm => perm.UserId == ownerId)?.Role;
				if (isLoggedInUserObserverOfTheDevice == Role.Observer)
				{
					continue;
				}
				deviceLocations.Add(new DeviceLocation
				{
					Latitude = position.Latitude,
					Longitude = position.Longitude,
					DeviceOwnerUserId = ownerId,
					DeviceId = deviceId,
					Timestamp = DateTime.UtcNow
				});
			}

			return deviceLocations;
		}

		private static async Task UpdateOrStoreLocationsOnBackend(long loggedInUserId,
			List<DeviceLocation> devicesLocations)
		{
			await RestService.Instance.TryAndHandleRemoteRequest(async () => (object)await RestService.Instance.UpdateLocation(loggedInUserId, devicesLocations));
		}

		async Task<List<DeviceLocation>> SyncAndReturnLocations(long loggedInUserId,
			List<DeviceLocation> backendLocations, IEnumerable<DeviceLocation> locallyStoredLocationsAllowedToAccess)
		{

			var filteredDevicesLocation = FilterServerAndCachedLocationByTimestamp(backendLocations, locallyStoredLocationsAllowedToAccess);
			// Both sides are ordered by DeviceId and compared element by element with the same
			// comparer. Any newer local entry or extra device therefore triggers an upload of the
			// whole merged list.
			var isBackendUpToDate = filteredDevicesLocation.OrderBy(x => x.DeviceId).SequenceEqual(backendLocations.OrderBy(x => x.DeviceId), new DeviceLocationTimestampDeviceIdComparer());
			if (!isBackendUpToDate)
			{
				await UpdateDeviceLocationsOnTheBackend(filteredDevicesLocation, loggedInUserId);
			}
			// The merged list overwrites the local store whether or not the upload happened.
			locationRepository.Update(filteredDevicesLocation);
			return filteredDevicesLocation;
		}
	}
}
