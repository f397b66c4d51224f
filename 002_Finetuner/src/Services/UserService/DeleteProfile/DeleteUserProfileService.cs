/*
 * Answers questions about the guardians and managed users of the logged-in user or of a given
 * user, and deletes a profile. Deletion asks the backend first. Only after the backend succeeds is
 * the user removed locally: all local storage is cleared for the logged-in user, or just the
 * managed user is removed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Finetuner.Exceptions;
using Finetuner.Models;
using Finetuner.Services.Authentication;
using Finetuner.Services.DataStorage.RestService;
using Welsarex.Core;

namespace Finetuner.Services.UserService.DeleteProfile
{
    public class DeleteUserProfileService : Service, IDeleteUserProfileService
    {
        private readonly IUserManagementService userManagementService;
        private readonly ILogoutService logoutService;
        
        public DeleteUserProfileService(IUserManagementService userManagementService, ILogoutService logoutService)
        {
            this.userManagementService = userManagementService;
            this.logoutService = logoutService;
        }

        public bool HasLoggedInUserManagedUsers()
        {
            var loggedInUser = userManagementService.GetLoggedInUser();
            // Entries with the user's own id are left out, so a list holding only the user counts
            // as empty; a missing user or list gives false.
            var managedUsers = loggedInUser?.ManagedUsers?.Where(managedUser => managedUser.Id != loggedInUser.Id);
            if(managedUsers == null)
                return false;

            return managedUsers.Any();
        }

        public bool HasLoggedInUserGuardians()
        {
            var loggedInUser = userManagementService.GetLoggedInUser();
            var guardians = loggedInUser?.Managers?.Where(guardian => guardian.Id != loggedInUser.Id);
            if(guardians == null)
                return false;

            return guardians.Any();
        }
        
        public bool HasTheUserAnAccountOfHisOwn(long userId)
        {
            var userToCheck = userManagementService.GetUserWithId(userId);
            // A user counts as having an own account when an email is set.
            return !(String.IsNullOrEmpty(userToCheck?.Email));
        }

        public bool HasTheUserMoreThenOneGuardian(long userId)
        {
            var userToCheck = userManagementService.GetUserWithId(userId);
            var guardians = userToCheck?.Managers?.Where(guardian => guardian.Id != userToCheck?.Id);
            if(guardians == null)
                return false;

            // True only with at least two guardians other than the user; for user 5 with guardians
            // 5 and 7, only 7 remains and the result is false.
            return guardians.Skip(1).Any();
        }
        
        public async Task DeleteProfileAsync(long userId, bool isTheLoggedInUser)
        {
            var result = await RestService.Instance.TryAndHandleRemoteRequest(async () => await RestService.Instance.Delete(userId));

            // A null first item marks a failed request; the second item's title and description go
            // into the exception, and nothing is deleted locally.
            if (result.Item1 == null)
            {
                throw new BackendRequestFailedException(result.Item2.Title, result.Item2.Description);
            }
            
            DeleteUserLocally(userId, isTheLoggedInUser);
        }

        private void DeleteUserLocally(long userId, bool isTheLoggedInUser)
        {
            if(isTheLoggedInUser)
                logoutService.ClearStorageAndResetStatefulServices();
            else
                userManagementService.DeleteManagedUserLocally(userId);
        }
    }
}
