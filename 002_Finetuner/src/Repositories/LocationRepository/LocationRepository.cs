/*
 * Keeps device locations in the shared Settings store and reads them back, filtered by owner and
 * permission. Update merges incoming locations into the stored set, using the owner id plus the
 * device id as the key. GetAllDevicesLocationWithAppropriatePermissions keeps only locations whose
 * owner is the main user or one of its managed users and whose device that owner still has. It
 * writes that pruned set back to Settings and then hides owners the main user only observes. The
 * storing flag is a separate Settings value that is read and written as is.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Finetuner.Exceptions;
using Finetuner.Helpers;
using Finetuner.Models;
using Welsarex.Asgard.Backend.Models.DTO;
using AllDeviceLocation = System.Collections.Generic.IEnumerable<Welsarex.Asgard.Backend.Models.DTO.DeviceLocation>;

namespace Finetuner.Repositories.LocationRepository
{
    public class LocationRepository : ILocationRepository
    {
        public DeviceLocation Get(long id)
        {
            throw new System.NotImplementedException();
        }

        public Task<bool> Update(DeviceLocation entity)
        {
            throw new System.NotImplementedException();
        }

        public void Add(DeviceLocation entity)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Merges by the pair DeviceOwnerUserId and DeviceId: a matching stored entry is removed
        /// and the new one appended, so replaced entries move to the end. Example: stored
        /// [(1,A),(1,B)] plus new [(1,A')] gives [(1,B),(1,A')]. Every path returns true.
        /// </summary>
        public bool Update(List<DeviceLocation> newDeviceLocations)
        {
            List<DeviceLocation> result;

            if (Settings.DevicesLocation == null)
            {
                // With nothing stored, the incoming list is kept as given, so duplicates within it
                // are not merged.
                Settings.DevicesLocation = newDeviceLocations;
                return true;
            }

            result = Settings.DevicesLocation.ToList();

            foreach (var newDeviceLocation in newDeviceLocations)
            {
                var oldDeviceLocation = result.FirstOrDefault(location =>
                    location.DeviceOwnerUserId == newDeviceLocation.DeviceOwnerUserId &&
                    location.DeviceId == newDeviceLocation.DeviceId);

                if (oldDeviceLocation == null) result.Add(newDeviceLocation);
                else
                {
                    result.Remove(oldDeviceLocation);
                    result.Add(newDeviceLocation);
                }
            }

            Settings.DevicesLocation = result;
            return true;
        }

        public bool CanStoreUserLocation()
        {
            return Settings.CanStoreUserLocation;
        }

        public void EnableStoringUserLocation(bool value)
        {
            Settings.CanStoreUserLocation = value;
        }

        public IEnumerable<DeviceLocation> GetAllLocationsForUserDevices(long userId)
        {
            // Returns an empty sequence if no locations have been stored yet.
            var userDevicesLocation = (Settings.DevicesLocation ?? Enumerable.Empty<DeviceLocation>()).Where(x => x.DeviceOwnerUserId == userId);
            return userDevicesLocation;
        }

        public IEnumerable<DeviceLocation> GetAllDevicesLocationWithAppropriatePermissions()
        {
            var result = new List<DeviceLocation>();

            if (Settings.DevicesLocation == null) return result;

            result = Settings.DevicesLocation.ToList();

            var loggedInUser = Settings.MainUser;

            // The owner is matched against the main user first, then against its ManagedUsers. A
            // location is dropped when its owner is neither, or when its DeviceId is not among
            // that owner's MedicalDevices.
            var matchingResultWithUserAndMedicalDevice = result.Select(deviceLocation =>
            {
                var user = deviceLocation.DeviceOwnerUserId == loggedInUser.Id
                    ? loggedInUser
                    : loggedInUser?.ManagedUsers?.FirstOrDefault(u => u.Id == deviceLocation.DeviceOwnerUserId);

                return new {deviceLocation, ownerOfLocationFromProcessor = user};
            }).Where(a => a.ownerOfLocationFromProcessor != null).Select(a =>
            {
                var deviceMatchingTheStoredLocation =
                    a.ownerOfLocationFromProcessor.MedicalDevices.FirstOrDefault(y => y.Id == a.deviceLocation.DeviceId);

                return new
                {
                    deviceLocation = a.deviceLocation,
                    ownerOfLocationFromProcessor = a.ownerOfLocationFromProcessor,
                    deviceMatchingTheStoredLocation =
                        deviceMatchingTheStoredLocation
                };
            }).Where(a => a.deviceMatchingTheStoredLocation != null);

            var finalResult =
                matchingResultWithUserAndMedicalDevice.Select(a => (a.deviceLocation));

            // The pruned set replaces the stored one before the permission filter runs, so
            // observed owners' locations stay stored while being left out of the result.
            Settings.DevicesLocation = finalResult;

            var filteredResults = finalResult.Select(deviceLocation =>
            {
                var loggedInUserPersmissionTowardsOwner =
                    loggedInUser?.Permissions?.FirstOrDefault(x => x.UserId == deviceLocation.DeviceOwnerUserId);
                return new {deviceLocation, loggedInUserPersmissionTowardsOwner};
            }).Where(a => a.loggedInUserPersmissionTowardsOwner?.Role != Role.Observer).Select(a => a.deviceLocation);

            return filteredResults;
        }
    }
}
