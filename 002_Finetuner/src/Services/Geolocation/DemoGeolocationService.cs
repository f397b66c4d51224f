/*
 * Demo-mode geolocation that never reads the phone's position. StoreLocation builds device
 * locations from the logged-in user's medical devices. It reuses any location already kept in
 * Settings.DevicesLocation and makes up the rest from two fixed positions chosen by device side.
 * GetAndSyncDevicesLocation hands back that same stored list without any backend exchange.
 * NotifyLocationStored from the base class signals each completed store.
 */
using Finetuner.Helpers;
using Finetuner.Services.DataStorage;
using Welsarex.Asgard.Backend.Models.DTO;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Maps;
using Welsarex.Core;

namespace Finetuner.Services.Geolocation
{
	public class DemoGeolocationService : BaseGeolocationService, IGeolocationService
	{
		private readonly IFinetunerRestApi finetunerRestApi;
		/// <summary>
		/// Fixed demo coordinates: Left-side devices get the first position, Right-side devices the
		/// second.
		/// </summary>
		readonly Position positionOfTheFirstProcessor = new Position(47.2627200, 11.3740370);
		readonly Position positionOfTheSecondProcessor = new Position(47.2635743, 11.3968435);

		public DemoGeolocationService(IFinetunerRestApi finetunerRestApi)
		{
			this.finetunerRestApi = finetunerRestApi;
		}

		public Task<Plugin.Geolocator.Abstractions.Position> GetCurrentLocation()
		{
			throw new Exception("Current location not available in demo mode.");
		}

		/// <summary>
		/// The userId and deviceIds arguments are not used; the device list comes from
		/// Settings.MainUser. With no user or no devices, nothing is stored or notified.
		/// </summary>
		public Task StoreLocation(long userId, List<long> deviceIds)
		{
			var loggedInUser = Settings.MainUser;
			if(loggedInUser == null)
			{
				return Task.CompletedTask;
			}
			var userMedicalDevices = loggedInUser.MedicalDevices;
			if (userMedicalDevices?.Any() != true)
			{
				return Task.CompletedTask;
			}

			var devicesLocation = new List<DeviceLocation>();
			var digitaSettingsDemoPositions = new Dictionary<Side, Position>
			{
				{ Side.Left, positionOfTheFirstProcessor},
				{ Side.Right, positionOfTheSecondProcessor}
			};
			foreach (var loggedInUserMedicalDevice in userMedicalDevices)
			{
				// A device that already has a stored location keeps it unchanged, so repeated
				// calls keep the same timestamps.
				var locationResult = Settings.DevicesLocation?.FirstOrDefault(x => x.DeviceId == loggedInUserMedicalDevice.Id);
				if (locationResult == null)
				{

					var rnd = new Random();
					// Next(5, 60) excludes 60, so the made-up timestamp lies 5 to 59 minutes in
					// the past. A Side with no entry in the dictionary makes the lookup below
					// throw.
					int value = rnd.Next(5, 60);
					locationResult = new DeviceLocation
					{
						DeviceId = loggedInUserMedicalDevice.Id,
						DeviceOwnerUserId = loggedInUserMedicalDevice.OwnerId,
						Longitude = digitaSettingsDemoPositions[loggedInUserMedicalDevice.Side].Longitude,
						Latitude = digitaSettingsDemoPositions[loggedInUserMedicalDevice.Side].Latitude,
						Timestamp = DateTime.Now.AddMinutes(-value)
					};

				}

				devicesLocation.Add(locationResult);
			}

			// The list is replaced as a whole, so stored locations for devices the user no longer
			// has are dropped.
			Settings.DevicesLocation = devicesLocation;
			NotifyLocationStored();

			return Task.CompletedTask;
		}
		public bool CanStoreUserLocation()
		{
			return true;
		}

		public void EnableStoringUserLocation(bool value)
		{
			throw new NotSupportedException();
		}

		public async Task<IEnumerable<DeviceLocation>> GetAndSyncDevicesLocation()
		{
			// Connectivity is required even though only local data is returned.
			if (!await finetunerRestApi.IsConnected())
			{
				throw new Exceptions.GeneralException(Resource.AppResource.General_NoInternet_error,
					Resource.AppResource.General_ConnectInternet_error);
			}

			IEnumerable<DeviceLocation> locallyStoredLocations = Settings.DevicesLocation;
			if (locallyStoredLocations?.Any() != true)
			{
				throw new Exceptions.GeneralException(Resource.AppResource.General_NoLocations_error,
					Resource.AppResource.DeviceFinderPage_NoLocation_error);
			}

			return await Task.FromResult(locallyStoredLocations);
		}
	}
}
