using Finetuner.Models;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;
using MedicalDevice = Finetuner.Models.MedicalDevice;

namespace Finetuner.Services.UserService
{
  /// <summary>
  /// Provides methods to create, update, store and delete a user.
  /// </summary>
  public interface IUserManagementService
  {
    /// <summary>
    /// Creates the logged in user and stores him. This loads all necessary data like pictures, medical devices and his algorithm settings from the server
    /// and stores them in the client's database.
    /// </summary>
    /// <param name="dtoUser">The base user.</param>
    /// <param name="managedUsers">The managed users of the base user.</param>
    /// <returns>A new populated FinetunerUser object that will be saved locally.</returns>
    Task<FinetunerUser> CreateAndStoreLoggedInUser(User dtoUser, IEnumerable<ManagedUser> managedUsers);

    /// <summary>
    /// Gets the currently selected user id. By default, this is the user with whom the app was login.
    /// </summary>
    /// <returns>The currently selected user id. They will be a normal user without medical devices,
    /// a managed user with his medical devices or a finetuner user with his own medical device.</returns>
    long GetCurrentlySelectedUserId();

    /// <summary>
    /// Gets the logged in user.
    /// </summary>
    /// <returns>The logged in user that was logged in is possible. Otherwise null.</returns>
    FinetunerUser GetLoggedInUser();

    /// <summary>
    /// Gets the logged in users medical devices.
    /// </summary>
    /// <returns>A enumeration of the logged in users medical devices.</returns>
    IEnumerable<MedicalDevice> GetMedicalDevicesOfLoggedInUser();

    /// <summary>
    /// Gets the user with id.
    /// </summary>
    /// <param name="userId">The user identifier.</param>
    /// <returns>The user with id</returns>
    FinetunerUser GetUserWithId(long userId);

    /// <summary>
    /// Determines whether there is a user with medical device.
    /// </summary>
    /// <returns>If there is a finetuner user with medical device true otherwise false.</returns>
    bool IsThereAUserWithMedicalDevice();

    /// <summary>
    /// Resets the currently selected user.
    /// </summary>
    void ResetCurrentlySelectedUser();

    /// <summary>
    /// Saves the user picture and return path.
    /// </summary>
    /// <param name="userId">The user identifier.</param>
    /// <returns>The path to the saved picture.</returns>
    Task<string> SaveUserPictureAndGetPath(long userId);

    /// <summary>
    /// Sets the currently selected user.
    /// </summary>
    /// <param name="userId">The user identifier.</param>
    void SetCurrentlySelectedUser(long userId);

    /// <summary>
    /// Syncs the logged in user with backend.
    /// </summary>
    /// <returns>The logged in user</returns>
    Task<FinetunerUser> SyncTheLoggedInUserWithBackend();

    /// <summary>
    /// Updates the logged in user.
    /// </summary>
    /// <param name="loggedInUser">The logged in user.</param>
    void UpdateLoggedInUser(FinetunerUser loggedInUser);

    /// <summary>
    /// Stores the user's state; some implementations ignore it.
    /// </summary>
    void UpdateUserState(UserState userState);

    /// <summary>
    /// Removes a managed user from local storage only.
    /// </summary>
    void DeleteManagedUserLocally(long userId);

    /// <summary>
    /// True when the id matches the logged-in user.
    /// </summary>
    bool IsUserTheLoggedInUser(long userId);

    /// <summary>
    /// Replaces the user's whole device list with the given devices and stores the user.
    /// </summary>
    void UpdateUserMedicalDevices(long userId, IEnumerable<MedicalDevice> medicalDevices);
  }
}
