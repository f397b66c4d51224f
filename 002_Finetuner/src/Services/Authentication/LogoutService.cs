using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Services.DataStorage.RestService;
using Finetuner.Services.UserService;
using System.Threading.Tasks;
using Finetuner.Exceptions;

namespace Finetuner.Services.Authentication
{
    /// <summary>
    /// Service to perform the logout process.
    /// Implements <see cref="ILogoutService"/>
    /// </summary>
    public class LogoutService : Welsarex.Core.Service, ILogoutService
    {
        private readonly IUserManagementService userManagementService;

        /// <summary>
        /// Constructor
        /// Takes <see cref="IUserManagementService"/>
        /// </summary>
        public LogoutService(IUserManagementService userManagementService)
        {
            this.userManagementService = userManagementService;
        }

        /// <summary>
        /// Performs the logout, removing the user state on the backend and clearing local storage
        /// </summary>
        /// <returns></returns>
        public async Task PerformLogoutAsync()
        {
            // Demo mode skips the backend call, so no logged-in user is needed.
            if (!Settings.IsDemoMode)
            {
                // Get the current user.
                var loggedInUser = userManagementService.GetLoggedInUser();
                         
                // Logout the user
                var logoutResult = await RestService.Instance.TryAndHandleRemoteRequest(async () => await RestService.Instance.Logout(loggedInUser.Id));
                
                // A failed request throws, so local storage is not cleared by this method; callers
                // run ClearStorageAndResetStatefulServices separately.
                if (logoutResult.Item1 == null) 
                    throw new BackendRequestFailedException(logoutResult.Item2.Title, logoutResult.Item2.Description);
            }
        }
        /// <summary>
        /// Clears the local storage and removes the user content from app service state
        /// </summary>
        public void ClearStorageAndResetStatefulServices()
        {
            // Local storage is emptied before the user is reset; the false argument is passed
            // through unchanged.
            Settings.EmptyLocalStorage(false);

            // Reset the user, when the logged in user logs out.
            userManagementService.ResetCurrentlySelectedUser();
        }
    }
}
