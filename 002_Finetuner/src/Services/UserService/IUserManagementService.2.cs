using System.Collections.Generic;
using System.Threading.Tasks;
using Welsarex.Asgard.Backend.Models.DTO;
using Finetuner.Models;
using Welsarex.Asgard.Backend.Models.Common;

namespace Finetuner.Services.UserService
{
    /// <summary>
    /// Holds the logged-in user, its managed users and the currently selected user.
    /// </summary>
    public interface IUserManagementService
    {
        void UpdateUserState(UserState userState);

        FinetunerUser GetLoggedInUser();

        FinetunerUser GetUserWithId(long userId);

        IEnumerable<MedicalDevice> GetMedicalDevicesOfLoggedInUser();

        /// <summary>
        /// The selected user can be a managed user, not only the logged-in one.
        /// </summary>
        long GetCurrentlySelectedUserId();

        void SetCurrentlySelectedUser(long userId);

        bool IsThereAUserWithMedicalDevice();

        /// <summary>
        /// Clears the selection, so callers must not assume a selected id persists after this.
        /// </summary>
        void ResetCurrentlySelectedUser();

        void UpdateLoggedInUser(FinetunerUser loggedInUser);

        /// <summary>
        /// Builds the local user from the backend user together with all users it manages.
        /// </summary>
        Task<FinetunerUser> CreateAndStoreLoggedInUser(
            User dtoUser,
            IEnumerable<ManagedUser> managedUsers);

        /// <summary>
        /// Saves the user picture to a fixed local filename and returns the path.
        /// </summary>
        /// <param name="userId">User identifier.</param>
        /// <returns>Local file path to the stored picture.</returns>
        Task<string> SaveUserPictureAndGetPath(long userId);

        /// <summary>
        /// Refreshes the local copy from the backend and returns the updated user.
        /// </summary>
        Task<FinetunerUser> SyncTheLoggedInUserWithBackend();

        /// <summary>
        /// Removes only the local copy; nothing is sent to the backend.
        /// </summary>
        void DeleteManagedUserLocally(long userId);

		/// <summary>
		/// Returns true if the given user id matches the id of the currently logged in <see cref="FinetunerUser"/>.
		/// </summary>
		/// <param name="userId">The user ID.</param>
		bool IsUserTheLoggedInUser(long userId);

		/// <summary>
		/// Updates the medical devices for a specific user in the cache.
		/// </summary>
		/// <param name="userId">The ID of the user whose medical devices we want to update.</param>
		/// <param name="medicalDevices">The updated medical devices of the user.</param>
		void UpdateUserMedicalDevices(long userId, IEnumerable<MedicalDevice> medicalDevices);
    }
}
