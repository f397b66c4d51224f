using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;
using Welsarex.Asgard.Backend.Models.DTO.Feedback;

namespace Welsarex.Asgard.Backend.ApiClient.AbstractionLayer
{
    /// <summary>
    /// A client for accessing the user backend service.
    /// </summary>
    public interface IUserClient : IDeviceHeaderClient
    {
        /// <summary>
        /// Logs in a user.
        /// </summary>
        /// <param name="accessToken"></param>
        /// <param name="appVersionId"></param>
        /// <param name="notificationToken">(Optional) The (device specific) token used for push notifications.</param>
        /// <param name="language">(Optional) When specified, language code is used in communication for the user / app.</param>
        /// <returns>The login result.</returns>
        Task<LoginResult> Login(string accessToken, long appVersionId, string notificationToken = null, string language = null);

        /// <summary>
        /// Logs out the currently logged in user.
        /// </summary>
        /// <param name="email"></param>
        /// <returns>True, if successful.</returns>
        Task<bool> Logout(string email);

        /// <summary>
        /// Logs out the currently logged in user.
        /// </summary>
        /// <param name="userId"></param>
        /// <returns>True, if successful.</returns>
        Task<bool> Logout(long userId);

        /// <summary>
        /// A user may ask for e-mail to reset his password.
        /// </summary>
        /// <param name="email"></param>
        /// <returns>True, if success.</returns>
        Task<bool> ResetPassword(string email);

        /// <summary>
        /// Creates a new user linked to an existing user.
        /// </summary>
        /// <param name="linkToNewUserRequest"></param>
        /// <returns>The created user.</returns>
        Task<User> CreateLinkedUser(LinkToNewUserRequest linkToNewUserRequest);

        /// <summary>
        /// Delete a user.
        /// </summary>
        /// <param name="userId"></param>
        /// <returns>True, upon success.</returns>
        Task<bool> DeleteUser(long userId);

        /// <summary>
        /// Reads a user.
        /// </summary>
        /// <param name="userId"></param>
        /// <returns>The user object.</returns>
        Task<User> Read(long userId);

        /// <summary>
        /// Updates a user.
        /// </summary>
        /// <param name="user">The user data to update.</param>
        /// <returns>The updated user.</returns>
        Task<User> Update(User user);

        /// <summary>
        /// Get all users that belong under the specified user.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="appId"></param>
        /// <returns></returns>
        Task<IEnumerable<ManagedUser>> GetManagedUsers(long userId, long appId);

        /// <summary>
        /// Attempts to link a user to another user.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="linkedUserId"></param>
        /// <param name="requestedPermissions"></param>
        /// <returns></returns>
        Task<LinkToExistingUserResponse> LinkToUser(long userId, long linkedUserId, PermissionCode[] requestedPermissions);

        /// <summary>
        /// Removes a link between one user and another
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="linkedUserId"></param>
        /// <returns></returns>
        /// <summary>
        /// The request form of LinkToUser: the linked user may be named by e-mail.
        /// </summary>
        Task<LinkToExistingUserResponse> LinkPermissionRequestToUsers(LinkToExistingUserRequest linkRequest);

        Task<PermissionRequestResult> SendPermissionRequest(PermissionRequestResult permissionRequest);

        Task<bool> RemoveLinkedUserFromUser(long userId, long linkedUserId);

        /// <summary>
        /// Sets the users current active picture
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        Task<long> SetActivePicture(long userId, string image);

        /// <summary>
        /// Gets the users current active picture
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        Task<string> GetActivePicture(long userId);

        /// <summary>
        /// Returns a permissions request for a given id
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="linkedUserid"></param>
        /// <param name="requesterId"></param>
        /// <returns></returns>
        Task<PermissionsRequest> GetPermissionRequest(long userId, long linkedUserid, long requesterId);

        /// <summary>
        /// Reject a permissions request
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="linkedUserId"></param>
        /// <param name="requesterId"></param>
        /// <returns></returns>
        Task<bool> RejectPermissionRequest(long userId, long linkedUserId, long requesterId);

        /// <summary>
        /// Answers a permissions request
        /// </summary>
        /// <param name="permissionsResponse"></param>
        /// <returns></returns>
        Task<PermissionsResponse> AnswerPermissionsRequest(PermissionsResponse permissionsResponse);

        /// <summary>
        /// Adds a medical device to a given user
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="medicalDevice"></param>
        /// <returns></returns>
        Task<MedicalDevice> AddMedicalDeviceToUser(long userId, MedicalDevice medicalDevice);

        /// <summary>
        /// Removes a medical device from a given user
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="medicalDeviceId"></param>
        /// <returns></returns>
        Task<bool> RemoveMedicalDeviceFromUser(long userId, long medicalDeviceId);

        /// <summary>
        /// Gets an enumeration of medical devices for a user
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        Task<IEnumerable<MedicalDevice>> GetMedicalDevicesForUser(long userId);

        /// <summary>
        /// Gets an enumeration of mobile devices for a user
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        Task<IEnumerable<Device>> GetMobileDevicesForUser(long userId);

        /// <summary>
        /// Gets an enumeration of applications for a user
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        Task<IEnumerable<App>> GetApplicationsForUser(long userId);        

        /// <summary>
        /// Returns the owner of the medical device with a given serial number
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <param name="deviceType"></param>
        /// <returns>The owner response for the medical device</returns>
        Task<MedicalDeviceOwnerResponse> GetUserForMedicalDevice(string serialNumber, MedicalDeviceType deviceType);

        /// <summary>
        /// Returns the owner of the medical device with a given serial number
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <param name="deviceType"></param>
        /// <param name="processorPatientId">The patient id held within the processor</param>
        /// <param name="processorImplantSerial">The serial number held within the processor</param>
        /// <param name="processorImplantType">The implant type held within the processor</param>
        /// <returns>The owner response for the medical device</returns>
        Task<MedicalDeviceOwnerResponse> GetUserForMedicalDevice(string serialNumber, MedicalDeviceType deviceType, Guid processorPatientId, string processorImplantSerial, ImplantType processorImplantType);

        /// <summary>
        /// Saves medical data against a user
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="medicalData"></param>
        /// <returns></returns>
        Task<bool> AddMedicalData(long userId, string medicalData);

        /// <summary>
        /// Adds Feedback against a user
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="feedbackText"></param>
        /// <param name="feedbackStatus"></param>
        /// <param name="requiresResponse"></param>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        Task<bool> AddFeedback(long userId, string feedbackText, FeedbackStatus feedbackStatus, bool requiresResponse, DateTime timestamp);

        /// <summary>
        /// Returns a user's policy states.
        /// </summary>
        Task<IEnumerable<Policy>> GetPolicyStates(long userId);

        /// <summary>
        /// Sets the acceptance state for a given user and policy ids
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="policyIds"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        Task<UserState> SetPolicyState(long userId, IEnumerable<long> policyIds, PolicyAcceptanceState state);

        /// <summary>
        /// Sets the acceptance state for a given user and policy id
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="policyId"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        Task<UserState> SetPolicyState(long userId, long policyId, PolicyAcceptanceState state);
        /// <summary>
        /// Sets the acceptance states for a given user and policy ids
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="policyIds"></param>
        /// <returns></returns>
        Task<UserState> SetPolicyState(long userId, IDictionary<long, PolicyAcceptanceState> policyIds);

        /// <summary>
        /// Returns one page of user summaries. With no arguments it asks for the page numbered 0,
        /// holding up to 10 summaries, with isWithEmail left false. The contract does not constrain
        /// the paging values, so a caller passing zero or negative values, or a page number past
        /// the last page, gets whatever the implementation returns for them. Callers that need a
        /// stable first page should pass pageNumber explicitly rather than rely on the default,
        /// because changing a default here shifts every caller that omits it.
        /// </summary>
        Task<IEnumerable<UserSummary>> GetUserSummaries(int resultsPerPage = 10, int pageNumber = 0, bool isWithEmail = false);

        /// <summary>
        /// Records a single device location under the given manager id. The parameter is a manager
        /// id, not the user id that GetDeviceLocations takes, so callers must pass the id of the
        /// managing user. The bool result reports success in the same way as the other
        /// bool-returning members of this client.
        /// </summary>
        Task<bool> SetDeviceLocation(long managerId, DeviceLocation deviceLocation);

        /// <summary>
        /// Batch form of the single-location overload, taking the same manager id for every
        /// location in the sequence. The contract says nothing about an empty or null sequence, or
        /// about whether a partial failure yields false. Callers should not assume that some
        /// locations were stored when false is returned.
        /// </summary>
        Task<bool> SetDeviceLocation(long managerId, IEnumerable<DeviceLocation> deviceLocations);

        /// <summary>
        /// Reads the stored device locations keyed by a user id, whereas both SetDeviceLocation
        /// overloads key by a manager id. Check which id the stored locations are indexed by before
        /// pairing a write with a read.
        /// </summary>
        Task<IEnumerable<DeviceLocation>> GetDeviceLocations(long userId);
    }
}
