/*
 * Contract returning a user's Permission and answering observer checks, for all users or per user.
 */
using Finetuner.Models;

namespace Finetuner.Services.UserService
{
    public interface IUserPermissionsService
    {
        Permission GetPermissionsForUser(long userId);

        bool IsObserverToAll();

        bool IsObserver(long userId);
    }
}
