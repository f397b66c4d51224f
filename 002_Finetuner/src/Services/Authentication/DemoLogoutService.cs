using Finetuner.Helpers;
using Finetuner.Services.UserService;
using System.Threading.Tasks;

namespace Finetuner.Services.Authentication
{
    /// <summary>
    /// Service to perform the logout process in demo mode
    /// Implements <see cref="ILogoutService"/>
    /// </summary>
    public class DemoLogoutService : Welsarex.Core.Service, ILogoutService
    {
        private readonly IUserManagementService userManagementService;

        /// <summary>
        /// Constructor
        /// Takes <see cref="IUserManagementService"/>
        /// </summary>
        public DemoLogoutService(IUserManagementService userManagementService)
        {
            // Only the user reset is needed in demo mode; there is no backend session.
            this.userManagementService = userManagementService;
        }

        /// <summary>
        /// In demo mode, we do not log out of the backend.
        /// </summary>
        /// <returns></returns>
        public Task PerformLogoutAsync()
        {
            // Completes at once so callers can await it the same way as the real logout.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Resetting selected user (demo)
        /// </summary>
        public void ClearStorageAndResetStatefulServices()
        {
            // Same local cleanup as the real logout, so demo state does not survive into the next
            // session.
            Settings.EmptyLocalStorage(false);
            userManagementService.ResetCurrentlySelectedUser();
        }
    }
}
