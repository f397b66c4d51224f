using System.Linq;
using System.Threading.Tasks;
using Finetuner.Models;

namespace Finetuner.Services.UserService
{
  /// <summary>
  /// The demo user lives only on the phone: nothing is fetched from or synced with the backend.
  /// </summary>
  public partial class DemoUserManagementService
  {
    public Task<string> SaveUserPictureAndGetPath(long userId)
    {
      return Task.FromResult("iconUser.png");
    }

    public Task<FinetunerUser> SyncTheLoggedInUserWithBackend()
    {
      return Task.FromResult(userRepository.GetLoggedInUser());
    }

    public void DeleteManagedUserLocally(long userId)
    {
      var loggedInUser = GetLoggedInUser();
      loggedInUser.ManagedUsers.Remove(loggedInUser.ManagedUsers.FirstOrDefault(managedUser => managedUser.Id == userId));
      loggedInUser.Permissions.RemoveWhere(permission => permission.UserId == userId);
      UpdateLoggedInUser(loggedInUser);
    }
  }
}
