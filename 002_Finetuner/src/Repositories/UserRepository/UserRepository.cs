/*
 * Reads and changes the logged-in user held in Settings.MainUser, together with that user's
 * managed users, devices and permissions, and fetches user data from the backend. Local changes go
 * through Update, which replaces the main user when the ids match and otherwise swaps the matching
 * entry in ManagedUsers. Each backend method wraps one RestService call in
 * TryAndHandleRemoteRequest. When nothing comes back, it throws BackendRequestFailedException with
 * the returned title and description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Finetuner.Exceptions;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Repositories.UserRepository.Contracts;
using Finetuner.Services.DataStorage.RestService;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;
using Newtonsoft.Json;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner;
using MedicalDeviceType = Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner.MedicalDeviceType;

namespace Finetuner.Repositories.UserRepository
{
    public class UserRepository : Service, IUserRepository
    {
        public void CreateLoggedInUser(FinetunerUser loggedinFinetunerUser)
        {
            Settings.MainUser = loggedinFinetunerUser;
        }

        public FinetunerUser Get(long id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Any exception, such as one caused by a missing main user, is caught and reported as
        /// false.
        /// </summary>
        public Task<bool> Update(FinetunerUser entity)
        {
            try
            {
                if (entity.Id == GetLoggedInUser().Id)
                {
                    Settings.MainUser = entity;
                }
                else
                {
                    UpdateManagedUser(entity);
                }

                return Task.FromResult(true);
            }
            catch (Exception)
            {
                return Task.FromResult(false);
            }
        }

        /// <summary>
        /// The old entry is removed and the new one appended, so the updated user moves to the end
        /// of ManagedUsers. The main user is then written back to Settings.
        /// </summary>
        private void UpdateManagedUser(FinetunerUser updatedUser)
        {
            var loggedInUser = GetLoggedInUser();
            var managedUserToBeUpdated =
                loggedInUser.ManagedUsers.FirstOrDefault(managedUser => managedUser.Id == updatedUser.Id);

            loggedInUser.ManagedUsers.Remove(managedUserToBeUpdated);
            loggedInUser.ManagedUsers.Add(updatedUser);

            Settings.MainUser = loggedInUser;
        }

        public void Add(FinetunerUser entity)
        {
            throw new NotImplementedException();
        }

        public void UpdateUserStatus(UserState userState)
        {
            Settings.UserStatus = userState;
        }

        public FinetunerUser GetLoggedInUser()
        {
            return Settings.MainUser;
        }

        public IEnumerable<Finetuner.Models.MedicalDevice> GetMedicalDevicesOfLoggedInUser()
        {
            // Falls back to an empty list both when there is no main user and when its
            // MedicalDevices is null, since AsEnumerable passes a null source through.
            return Settings.MainUser?.MedicalDevices.AsEnumerable() ?? new List<Finetuner.Models.MedicalDevice>();
        }

        /// <summary>
        /// Checks the main user first, then its managed users. Returns null when no main user is
        /// stored or no id matches.
        /// </summary>
        public FinetunerUser GetUserWithId(long userId)
        {
            var loggedInUser = Settings.MainUser;
            if (loggedInUser == null) return null;
            if (loggedInUser.Id == userId)
            {
                return loggedInUser;
            }

            foreach (var managedUser in loggedInUser.ManagedUsers)
            {
                if (managedUser.Id == userId)
                    return managedUser;
            }

            return null;
        }

        public Finetuner.Models.Permission GetPermissionsForUser(long userId)
        {
            var permissions = GetLoggedInUser()?.Permissions;
            // Returns null both when there are no permissions and when none has an entry for
            // userId.
            if (permissions == null || permissions.Count == 0) return null;
            return permissions.FirstOrDefault(x => x.UserId == userId);
        }

        public async Task<IEnumerable<Welsarex.Asgard.Backend.Models.DTO.MedicalDevice>>
            GetDtoMedicalDevicesFromBackendForUser(long userId)
        {
            var (item1, informationItem) = await RestService.Instance.TryAndHandleRemoteRequest(async () =>
                await RestService.Instance.GetMedicalDevices(userId));

            if (item1 == null)
                throw new BackendRequestFailedException(informationItem.Title, informationItem.Description);

            // The as cast yields null when the result has another type, so callers can receive
            // null without an exception.
            return item1 as IEnumerable<Welsarex.Asgard.Backend.Models.DTO.MedicalDevice>;
        }

        public void SaveMedicalDeviceToUserLocally(Finetuner.Models.MedicalDevice medicalDevice)
        {
            // The owner must be the main user or one of its managed users; otherwise the device is
            // not saved.
            var user = GetUserWithId(medicalDevice.OwnerId);

            if (user == null) return;

            // Only Processor and AudioLink types are stored; any other type changes nothing, yet Update
            // still rewrites the user.
            if (medicalDevice.Type == MedicalDeviceType.Processor) user.MedicalDevices.Add(medicalDevice);
            else if (medicalDevice.Type == MedicalDeviceType.AudioLink)
            {
                // An AudioLink replaces any earlier one and always gets the AudioLink.png icon.
                user.AudioLink = medicalDevice;
                user.AudioLink.Icon = "AudioLink.png";
            }

            // Update decides whether the changed user replaces the main user or a managed entry;
            // its result is not checked.
            Update(user);
        }

        public async Task<string> GetUserPictureFromBackend(long userId)
        {
            var (item1, informationItem) =
                await RestService.Instance.TryAndHandleRemoteRequest(async () =>
                    await RestService.Instance.GetUserPicture(userId));

            if (item1 == null)
                throw new BackendRequestFailedException(informationItem.Title, informationItem.Description);

            // As with the other fetches, a result of another type comes back as null.
            return item1 as string;
        }

        public async Task<string> GetMedicalDevicePictureFromBackend(long medicalDeviceId)
        {
            var (item1, informationItem) =
                await RestService.Instance.TryAndHandleRemoteRequest(async () =>
                    await RestService.Instance.GetMedicalDevicePicture(medicalDeviceId));

            if (item1 == null)
                throw new BackendRequestFailedException(informationItem.Title, informationItem.Description);

            return item1 as string;
        }

        public async Task<IEnumerable<ManagedUser>> GetManagedUsers(long userId)
        {
            var (item1, informationItem) =
                await RestService.Instance.TryAndHandleRemoteRequest(async () =>
                    await RestService.Instance.GetManagedUsers(userId));

            if (item1 == null)
                throw new BackendRequestFailedException(informationItem.Title, informationItem.Description);

            return item1 as IEnumerable<ManagedUser>;
        }

        public async Task<User> GetUserFromBackend(long userId)
        {
            var (item1, informationItem) =
                await RestService.Instance.TryAndHandleRemoteRequest(async () =>
                    await RestService.Instance.GetUser(userId));

            if (item1 == null)
                throw new BackendRequestFailedException(informationItem.Title, informationItem.Description);

            // Returns null rather than throwing if the result is not a User.
            return item1 as User;
        }
    }
}
