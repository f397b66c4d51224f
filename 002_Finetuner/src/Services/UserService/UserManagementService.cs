/*
 * Gives access to the stored users through the repository, builds the logged-in user from backend
 * data, and remembers in memory which user is selected. CreateAndStoreLoggedInUser saves the
 * user's picture and then the guardians' pictures. It fetches the devices and splits them into
 * processors and an audio link, does the same for every managed user, and finally stores the
 * result. SyncTheLoggedInUserWithBackend repeats this with fresh backend data. The selected user
 * id falls back to a default user whenever it is unset or no longer belongs to the logged-in user
 * or one of the managed users.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Finetuner.Abstractions;
using Finetuner.Models;
using Finetuner.Repositories.UserRepository.Contracts;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;
using Welsarex.Core;
using Newtonsoft.Json;
using Xamarin.Forms;
using MedicalDevice = Finetuner.Models.MedicalDevice;
using MedicalDeviceDTO = Welsarex.Asgard.Backend.Models.DTO.MedicalDevice;

namespace Finetuner.Services.UserService
{
    public class UserManagementService : Service, IUserManagementService
    {
        private readonly IUserRepository userRepository;

        /// <summary>
        /// -1 means no user is selected; an id is chosen lazily the next time it is read.
        /// </summary>
        private long currentlySelectedUserId = -1;
        
        public UserManagementService(
            IUserRepository userRepository
        )
        {
            this.userRepository = userRepository;
        }
        
        public void UpdateUserState(UserState userState)
        {
            userRepository.UpdateUserStatus(userState);
        }
        
        public FinetunerUser GetLoggedInUser()
        {
            return userRepository.GetLoggedInUser();
        }

        public FinetunerUser GetUserWithId(long userId)
        {
            return userRepository.GetUserWithId(userId);
        }

        public IEnumerable<MedicalDevice> GetMedicalDevicesOfLoggedInUser()
        {
            return userRepository.GetMedicalDevicesOfLoggedInUser();
        }

        public long GetCurrentlySelectedUserId()
        {
            // A stored id is also replaced when that user was removed meanwhile, for example after
            // a managed user was deleted locally.
            if (currentlySelectedUserId == -1 || !DoesCurrentlySelectedUserExist())
                return SetCurrentlySelectedUserToTheDefaultUser();
            return currentlySelectedUserId;
        }

        /// <summary>
        /// Only the logged-in user and his managed users count as existing.
        /// </summary>
        private bool DoesCurrentlySelectedUserExist()
        {
            var loggedInUser = GetLoggedInUser();

            if (currentlySelectedUserId == loggedInUser.Id)
                return true;

            var managedUser = loggedInUser.ManagedUsers.FirstOrDefault(user => user.Id == currentlySelectedUserId);
            return managedUser != null;
        }

        private long SetCurrentlySelectedUserToTheDefaultUser()
        {
            var defaultUserId = GetDefaultCurrentlySelectedUserId();
            SetCurrentlySelectedUser(defaultUserId);
            return defaultUserId;
        }

        /// <summary>
        /// Prefers the logged-in user when he has devices, then the first managed user with
        /// devices, and otherwise the logged-in user. Example: logged-in user 1 without devices,
        /// managed user 2 without devices and managed user 3 with one processor gives 3.
        /// </summary>
        private long GetDefaultCurrentlySelectedUserId()
        {
            var loggedInUser = userRepository.GetLoggedInUser();

            if (loggedInUser.MedicalDevices.Any())
                return loggedInUser.Id;

            var defaultUser = loggedInUser.ManagedUsers.FirstOrDefault(x => x.MedicalDevices.Any());
            if (defaultUser != null)
                return defaultUser.Id;

            return loggedInUser.Id;
        }

        public void SetCurrentlySelectedUser(long userId)
        {
            currentlySelectedUserId = userId;
        }
        
        public bool IsThereAUserWithMedicalDevice()
        {
            var loggedInUser = userRepository.GetLoggedInUser();

            // Null device lists count as having no devices.
            if (loggedInUser.MedicalDevices != null && loggedInUser.MedicalDevices.Any())
                return true;

            var managedUser = loggedInUser.ManagedUsers.FirstOrDefault(x => x.MedicalDevices != null && x.MedicalDevices.Any());
            return managedUser != null;
        }

        public void ResetCurrentlySelectedUser()
        {
            currentlySelectedUserId = -1;
        }

        public void UpdateLoggedInUser(FinetunerUser loggedInUser)
        {
            userRepository.Update(loggedInUser);
        }

        public async Task<string> SaveUserPictureAndGetPath(long userId)
        {
            try
            {
                var userPictureBase64 = await userRepository.GetUserPictureFromBackend(userId);
                
                // Standard base64 has no spaces, so a response with one is treated as not holding
                // a picture and the default icon name is returned.
                if (userPictureBase64.Contains(' '))
                    return "iconUser.png";

                var imagePath = TransformAndStoreImage(userId.ToString(), userPictureBase64);
                return imagePath;
            }
            catch (Exception)
            {
                // Any failure, from the download through decoding to storing, yields the default
                // icon name too, so a user always gets a picture path.
                return "iconUser.png";
            }
        }
        
        /// <summary>
        /// Unlike with user pictures, failures here reach the caller;
        /// GetProcessorsAndWirelessRelayFromBackend catches them and sets the device's default
        /// icon.
        /// </summary>
        public async Task<string> SaveDevicePictureAndGetPath(long medicalDeviceId)
        {
            var medicalDevicePictureBase64 = await userRepository.GetMedicalDevicePictureFromBackend(medicalDeviceId);
            var imagePath = TransformAndStoreImage("device_" + medicalDeviceId, medicalDevicePictureBase64);
            return imagePath;
        }

        /// <summary>
        /// The image is decoded from base64, resized by the platform service and stored under the
        /// given identifier. Device pictures use a prefixed identifier, apart from user pictures.
        /// </summary>
        static string TransformAndStoreImage(string identifier, string userPictureBase64)
        {
            var imageData = Convert.FromBase64String(userPictureBase64);
            var saveImageService = DependencyService.Get<ISaveImage>();
            var resizedImageData = saveImageService.ResizeImage(imageData);
            var storedFilePath = saveImageService.SavePicture(identifier, resizedImageData);
            return storedFilePath;
        }

        /// <summary>
        /// Throws when the backend returns no devices, so callers must catch it. Each device is
        /// rebuilt from its JSON configuration with the backend's id and owner id, and gets a
        /// stored picture or its default icon.
        /// </summary>
        private async Task<IEnumerable<MedicalDevice>> GetProcessorsAndWirelessRelayFromBackend(long userId)
        {
            var dtoMedicalDevices = await userRepository.GetDtoMedicalDevicesFromBackendForUser(userId);
            if (dtoMedicalDevices == null || !dtoMedicalDevices.Any())
                throw new InvalidOperationException("No medical devices retrieved from the backend");

            IList<MedicalDevice> medicalDevices = new List<MedicalDevice>();
            foreach (var md in dtoMedicalDevices)
            {
                var medicalDevice = JsonConvert.DeserializeObject<MedicalDevice>(md.Configuration);
                // Id and owner come from the DTO fields and overwrite anything the configuration
                // JSON set.
                medicalDevice.Id = md.Id;
                medicalDevice.OwnerId = md.DeviceUserId;

                try
                {
                    medicalDevice.Icon = await SaveDevicePictureAndGetPath(medicalDevice.Id);
                }
                catch (Exception)
                {
                    medicalDevice.SetIconToDefault();
                }
                
                medicalDevices.Add(medicalDevice);
            }

            return medicalDevices;
        }

        public async Task<FinetunerUser> CreateAndStoreLoggedInUser(User dtoUser, IEnumerable<ManagedUser> managedUsers)
        {
            // The user's own picture is saved before the guardians are filled, because a guardian
            // who is the logged-in user reuses that picture path.
            var loggedinFinetunerUser = new FinetunerUser(managedUsers, dtoUser);

            loggedinFinetunerUser.Picture = await SaveUserPictureAndGetPath(loggedinFinetunerUser.Id);
            loggedinFinetunerUser.Managers = await PopulateGuardiansWithProfilePictures(loggedinFinetunerUser.Managers, loggedinFinetunerUser);
            
            try
            {
                // If the devices cannot be fetched, the devices and audio link stay as they were,
                // and the user is still stored.
                var loggedInUserProcessorsAndWirelessRelay = await GetProcessorsAndWirelessRelayFromBackend(loggedinFinetunerUser.Id);

                // Only processors go into MedicalDevices. The first audio link found, if any, is
                // kept apart with a fixed icon, and other device types are dropped.
                var processors = loggedInUserProcessorsAndWirelessRelay.Where(medicalDevice => medicalDevice.Type == Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner.MedicalDeviceType.PROCESSOR);
                loggedinFinetunerUser.MedicalDevices = new ObservableCollection<MedicalDevice>(processors);

                var audioLink = loggedInUserProcessorsAndWirelessRelay.FirstOrDefault(medicalDevice => medicalDevice.Type == Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner.MedicalDeviceType.AUDIOLINK);
                if (audioLink != null) {
                    loggedinFinetunerUser.AudioLink = audioLink;
                    loggedinFinetunerUser.AudioLink.Icon = "AudioLink.png";
                }
            }
            catch (Exception)
            {
                // Ignored, because it is possible that the request fails, if the user
                // has no processor assigned
            }
            
            loggedinFinetunerUser.ManagedUsers = await PopulateManagedUsersWithMedicalDevicesAndPictures(
                loggedinFinetunerUser.ManagedUsers, loggedinFinetunerUser
            );

            // The user is stored only after all pictures and devices are filled, and the stored
            // object is returned.
            userRepository.CreateLoggedInUser(loggedinFinetunerUser);

            return loggedinFinetunerUser;
        }

        private async Task<ObservableCollection<FinetunerUser>> PopulateManagedUsersWithMedicalDevicesAndPictures(ObservableCollection<FinetunerUser> managedUsers,
            FinetunerUser loggedinFinetunerUser)
        {
            // A null list gives an empty collection, so ManagedUsers is never null after this.
            if (managedUsers == null)
                return new ObservableCollection<FinetunerUser>();

            var populatedManagedUsers = new ObservableCollection<FinetunerUser>();
            foreach (var managedUser in managedUsers)
            {
                managedUser.Picture = await SaveUserPictureAndGetPath(managedUser.Id);

                try
                {
                    var managedUserProcessorsAndWirelessRelay = await GetProcessorsAndWirelessRelayFromBackend(managedUser.Id);

                    var processors = managedUserProcessorsAndWirelessRelay.Where(medicalDevice => medicalDevice.Type == Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner.MedicalDeviceType.PROCESSOR);
                    managedUser.MedicalDevices = new ObservableCollection<MedicalDevice>(processors);

                    var audioLink = managedUserProcessorsAndWirelessRelay.FirstOrDefault(medicalDevice => medicalDevice.Type == Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner.MedicalDeviceType.AUDIOLINK);
                    if (audioLink != null) {
                        managedUser.AudioLink = audioLink;
                        managedUser.AudioLink.Icon = "AudioLink.png";
                    }
                }
                catch (Exception)
                {
                    // Ignored, because it is possible that the request fails, if the user
                    // has no processor assigned
                }

                // Guardians of a managed user who are the logged-in user reuse his picture instead
                // of downloading it again.
                managedUser.Managers = await PopulateGuardiansWithProfilePictures(managedUser.Managers, loggedinFinetunerUser);
                populatedManagedUsers.Add(managedUser);
            }

            return populatedManagedUsers;
        }

        private async Task<ObservableCollection<FinetunerUser>> PopulateGuardiansWithProfilePictures(ObservableCollection<FinetunerUser> guardians, FinetunerUser loggedinFinetunerUser)
        {
            if (guardians == null)
                return new ObservableCollection<FinetunerUser>();

            var populatedGuardians = new ObservableCollection<FinetunerUser>();
            foreach (var guardian in guardians)
            {
                if (guardian.Id == loggedinFinetunerUser.Id)
                {
                    // We retrieve the max profile picture size for the logged-in user 
                    // and must rescale the image data to have a consistent image sizes for all profile pictures
                    guardian.Picture = loggedinFinetunerUser.Picture;
                }
                else
                {
                    guardian.Picture = await SaveUserPictureAndGetPath(guardian.Id);
                }
                
                populatedGuardians.Add(guardian);
            }

            return populatedGuardians;
        }

        /// <summary>
        /// Rebuilds the logged-in user from the backend using the stored user's id; pictures and
        /// devices are fetched again and the user is stored anew through
        /// CreateAndStoreLoggedInUser.
        /// </summary>
        public async Task<FinetunerUser> SyncTheLoggedInUserWithBackend()
        {
            var loggedInUser = userRepository.GetLoggedInUser();
            var managedUsersFromLoggedInUser = await userRepository.GetManagedUsers(loggedInUser.Id);
            var loggedInDtoUser = await userRepository.GetUserFromBackend(loggedInUser.Id);

            var finetunerUser = await CreateAndStoreLoggedInUser(loggedInDtoUser, managedUsersFromLoggedInUser);
            return finetunerUser;
        }

        /// <summary>
        /// Removes the managed user with this id and every permission that refers to it, then saves
        /// the logged-in user.
        /// </summary>
        public void DeleteManagedUserLocally(long userId)
        {
            var loggedInUser = GetLoggedInUser();
            var managedUserToDelete = loggedInUser.ManagedUsers.FirstOrDefault(managedUser => managedUser.Id == userId);

            loggedInUser.ManagedUsers.Remove(managedUserToDelete);
            loggedInUser.Permissions.RemoveWhere(permission => permission.UserId == userId);

            UpdateLoggedInUser(loggedInUser);
        }

        public bool IsUserTheLoggedInUser(long userId)
        {
            var loggedInUser = GetLoggedInUser();
            return loggedInUser.Id == userId;
        }
        
        /// <summary>
        /// Does nothing when no user has this id. Otherwise the device list is replaced by a new
        /// collection built from the given sequence, and the user is saved through
        /// UpdateLoggedInUser, even when it is a managed user.
        /// </summary>
        public void UpdateUserMedicalDevices(long userId, IEnumerable<MedicalDevice> medicalDevices)
        {
            var user = GetUserWithId(userId);
            if (user == null)
                return;

            user.MedicalDevices = new ObservableCollection<MedicalDevice>(medicalDevices);
            UpdateLoggedInUser(user);
        }
    }
}
