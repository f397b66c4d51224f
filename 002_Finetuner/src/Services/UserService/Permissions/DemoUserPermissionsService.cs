/*
 * Permission queries that never report an observer and always return the logged-in user's
 * permission to himself, whatever user id is asked for.
 */
using System;
using System.Linq;
using Finetuner.Models;
using Finetuner.Repositories.UserRepository.Contracts;
using Welsarex.Core;

namespace Finetuner.Services.UserService.Permissions
{
    public class DemoUserPermissionsService : Service, IUserPermissionsService
    {
        private readonly IUserRepository userRepository;

        public DemoUserPermissionsService(IUserRepository userRepository)
        {
            this.userRepository = userRepository;
        }

        public bool IsObserverToAll()
        {
            return false;
        }

        public Permission GetPermissionsForUser(long userId)
        {
            var loggedInUser = userRepository.GetLoggedInUser();
            var permission = loggedInUser.Permissions.FirstOrDefault(x => x.UserId == loggedInUser.Id);
            
            // The logged-in user must hold a permission whose user id is his own; without it this
            // throws InvalidOperationException instead of returning null.
            if(permission == null)
                throw new InvalidOperationException($"The state of the permissions object, in the demo user, is invalid. No permission found for demo user to himself.");
            return permission;
        }

        public bool IsObserver(long userId) => false;
    }
}
