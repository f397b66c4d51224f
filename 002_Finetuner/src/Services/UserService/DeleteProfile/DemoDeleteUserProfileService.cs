/*
 * Implements the profile deletion interface without any backend: every relationship query answers
 * false. Deleting ignores the user id and the flag and always clears local storage and resets
 * stateful services.
 */
using System;
using System.Threading.Tasks;
using Finetuner.Services.Authentication;
using Welsarex.Core;

namespace Finetuner.Services.UserService.DeleteProfile
{
    public class DemoDeleteUserProfileService : Service, IDeleteUserProfileService
    {
        private readonly ILogoutService logoutService;
        
        public DemoDeleteUserProfileService(ILogoutService logoutService)
        {
            this.logoutService = logoutService;
        }

        public bool HasLoggedInUserManagedUsers()
        {
            return false;
        }

        public bool HasLoggedInUserGuardians()
        {
            return false;
        }
        
        public bool HasTheUserAnAccountOfHisOwn(long userId)
        {
            return false;
        }

        public bool HasTheUserMoreThenOneGuardian(long userId)
        {
            return false;
        }
        
        public Task DeleteProfileAsync(long userId, bool isLoggedInUser)
        {
            // Any error while clearing is swallowed, so the returned task always completes
            // successfully.
            try
            {
                logoutService.ClearStorageAndResetStatefulServices();
            }
            catch (Exception)
            {
                // ignored
            }

            return Task.CompletedTask;
        }
    }
}
