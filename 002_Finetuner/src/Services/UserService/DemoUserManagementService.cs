/*
 * Serves user queries from the single logged-in user that the repository holds, and writes changes
 * back through userRepository.Update. Lookups, the selected-user id and both device checks read
 * GetLoggedInUser(), while the device list comes from the repository's own query. The selection
 * and state setters keep nothing. CreateAndStoreLoggedInUser returns an empty FinetunerUser
 * without touching the repository.
 */
using Finetuner.Models;
using Finetuner.Repositories.UserRepository.Contracts;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;
using Welsarex.Core;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MedicalDevice = Finetuner.Models.MedicalDevice;

namespace Finetuner.Services.UserService
{
  public partial class DemoUserManagementService : Service, IUserManagementService
  {
    readonly IUserRepository userRepository;

    public DemoUserManagementService(IUserRepository userRepository)
    {
      this.userRepository = userRepository;
    }

    public Task<FinetunerUser> CreateAndStoreLoggedInUser(User dtoUser, IEnumerable<ManagedUser> managedUsers)
    {
      return Task.FromResult(new FinetunerUser());
    }

    /// <summary>
    /// The selected user is always the logged-in one, because SetCurrentlySelectedUser stores
    /// nothing.
    /// </summary>
    public long GetCurrentlySelectedUserId()
    {
      return userRepository.GetLoggedInUser().Id;
    }

    public FinetunerUser GetLoggedInUser()
    {
      return userRepository.GetLoggedInUser();
    }

    public IEnumerable<MedicalDevice> GetMedicalDevicesOfLoggedInUser()
    {
      return userRepository.GetMedicalDevicesOfLoggedInUser();
    }

    public FinetunerUser GetUserWithId(long userId)
    {
      var user = userRepository.GetLoggedInUser();
      // Only the logged-in user can be found. Any other id, or no logged-in user at all (null?.Id
      // compares unequal), yields a new empty FinetunerUser instead of null.
      return user?.Id == userId ? user : new FinetunerUser();
    }

    public bool IsThereAUserWithMedicalDevice()
    {
      var loggedInUser = userRepository.GetLoggedInUser();
      // Reads MedicalDevices straight off the logged-in user, so both the user and its collection
      // must be non-null here.
      if (loggedInUser.MedicalDevices.Any())
        return true;
      return false;
    }

    public void ResetCurrentlySelectedUser()
    {
    }

    public void SetCurrentlySelectedUser(long userId)
    {
    }

    public void UpdateLoggedInUser(FinetunerUser loggedInUser)
    {
      userRepository.Update(loggedInUser);
    }

    public void UpdateUserState(UserState userState)
    {
    }

    public bool IsUserTheLoggedInUser(long userId)
    {
      var loggedInUser = userRepository.GetLoggedInUser();
      return loggedInUser.Id == userId;
    }
    /// <summary>
    /// Replaces the device list with a new ObservableCollection built from medicalDevices, then
    /// persists through UpdateLoggedInUser. When the id is not the logged-in user's, the empty user
    /// from GetUserWithId is the one that gets updated.
    /// </summary>
    public void UpdateUserMedicalDevices(long userId, IEnumerable<MedicalDevice> medicalDevices)
    {
      var user = GetUserWithId(userId);
      if (user == null)
        return;

      user.MedicalDevices = new System.Collections.ObjectModel.ObservableCollection<MedicalDevice>(medicalDevices);

      UpdateLoggedInUser(user);
    }
  }
}
