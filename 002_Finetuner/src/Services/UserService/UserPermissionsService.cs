/*
 * Answers permission questions from the permissions stored with the logged-in user, and throws
 * when a requested user has no permission entry.
 */
using System.Linq;
using Finetuner.Models;
using Finetuner.Repositories.UserRepository.Contracts;
using Welsarex.Core;

namespace Finetuner.Services.UserService
{
    public class UserPermissionsService : Service, IUserPermissionsService
    {
        private readonly IUserRepository userRepository;

        public UserPermissionsService(IUserRepository userRepository)
        {
            this.userRepository = userRepository;
        }

        public bool IsObserverToAll()
        {
            // Entries with the Managed role are ignored. The result is true only if at least one
            // entry remains and each remaining one has the Observer role. Example: Managed,
            // Observer, Observer gives true; only Managed gives false.
            var permissions = userRepository?.GetLoggedInUser()?.Permissions?.Where(y => y.Role != Role.Managed);
            if (permissions == null || !permissions.Any())
                return false;
            
            if(permissions.Any(x => x.Role != Role.Observer))
                return false;
            return true;
        }

        public Permission GetPermissionsForUser(long userId)
        {
            var permission = userRepository.GetPermissionsForUser(userId);
            if(permission == null)
                throw new System.InvalidOperationException($"The state of the permissions object, in the logged-in user, is invalid. No permission found for a managed user with ID: {userId}.");
            return permission;
        }

        /// <summary>
        /// Throws like GetPermissionsForUser when the user has no permission entry.
        /// </summary>
        public bool IsObserver(long userId) => Role.Observer == GetPermissionsForUser(userId).Role;
    }
}
