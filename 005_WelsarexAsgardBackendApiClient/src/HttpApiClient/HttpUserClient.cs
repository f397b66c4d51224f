/*
 * Maps user-related operations onto REST calls. Each method checks its arguments and throws
 * ArgumentException or ArgumentNullException before any request is sent. It then builds a relative
 * URI, mostly under Users/{id}, or Login, Logout and PasswordReset. It awaits one call on the
 * base's Client, or forwards to an overload that does, and returns the deserialized result
 * unchanged. Login needs the client's Udid to be assigned first, and login and logout requests
 * carry it. Several pairs of methods share one path with different verbs, for example GET and POST
 * on Users/{id}/Policies.
 */
using Welsarex.Asgard.Backend.ApiClient.AbstractionLayer;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Welsarex.Asgard.Backend.Models.DTO.Feedback;

namespace Welsarex.Asgard.Backend.ApiClient.HttpApiClient
{
    /// <summary>
    /// Declares no fields of its own: requests go through the base's Client, and Login and Logout
    /// also read Udid.
    /// </summary>
    internal class HttpUserClient : HttpBaseClient, IUserClient
    {
        /// <summary>
        /// Hands the REST client to the base; nothing else is set up here.
        /// </summary>
        public HttpUserClient(IAsyncRestfulClient client) : base(client)
        {
        }

        /// <summary>
        /// Callers must set Udid before calling Login, or the method throws ArgumentException
        /// without contacting the server. notificationToken and language are optional and are
        /// copied into the request as given, even when null.
        /// </summary>
        public async Task<LoginResult> Login(string accessToken, long appVersionId, string notificationToken = null, string language = null)
        {
            // An empty token is rejected just like a null one, and both raise
            // ArgumentNullException.
            if (String.IsNullOrEmpty(accessToken))
            {
                throw new ArgumentNullException(nameof(accessToken));
            }

            if (String.IsNullOrEmpty(Udid))
            {
                throw new ArgumentException("Udid must be set on client before login");
            }
            
            // The request ties the access token to this client's Udid; the LoginResult that the
            // Login endpoint returns is passed back as is.
            var loginRequest = new LoginRequest { AccessToken = accessToken, Udid = Udid, PushNotificationToken = notificationToken, Language = language };
            var result = await Client.Post<LoginRequest, LoginResult>("Login", loginRequest);
            return result;
        }

        /// <summary>
        /// Logs out by email. Unlike Login, this method does not check Udid and sends it as it
        /// stands.
        /// </summary>
        public async Task<bool> Logout(string email)
        {
            if (String.IsNullOrEmpty(email))
            {
                throw new ArgumentNullException(nameof(email));
            }

            var logoutRequest = new LogoutRequest { Email = email, Udid = Udid };
            var result = await Client.Post<LogoutRequest, bool>("Logout", logoutRequest);
            return result;
        }

        /// <summary>
        /// Posts to the same Logout endpoint as the email overload but identifies the user by
        /// UserId instead of Email; a zero or negative id raises ArgumentNullException.
        /// </summary>
        public async Task<bool> Logout(long userId)
        {
            if (userId <= 0)
            {
                throw new ArgumentNullException(nameof(userId));
            }

            var logoutRequest = new LogoutRequest { UserId = userId, Udid = Udid };
            var result = await Client.Post<LogoutRequest, bool>("Logout", logoutRequest);
            return result;
        }

        public async Task<bool> ResetPassword(string email)
        {
            if (String.IsNullOrEmpty(email))
            {
                throw new ArgumentNullException(nameof(email));
            }

            // The email goes into the query string as given, and the same string is also posted as
            // the request body.
            var url = $"PasswordReset?email={email}";

            var result = await Client.Post<string, bool>(url, email);
            return result;
        }

        /// <summary>
        /// Returns the bool from a DELETE on Users/{userId}; Read and Update use that same path
        /// with GET and PUT.
        /// </summary>
        public async Task<bool> DeleteUser(long userId)
        {
            if (userId <= 0)
            {
                throw new ArgumentException($"{nameof(userId)} must be > 0");
            }

            var url = $"Users/{userId}";
            var result = await Client.Delete(url);
            return result;
        }

        public async Task<User> Read(long userId)
        {
            if (userId <= 0)
            {
                throw new ArgumentException($"{nameof(userId)} must be > 0");
            }

            // For userId 42 the request is GET Users/42, deserialized as User.
            var url = $"Users/{userId}";
            var user = await Client.Get<User>(url);
            return user;
        }

        public async Task<User> Update(User user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // The path comes from user.Id, which is not range-checked here; the single-type Put
            // sends the User and returns a User.
            var result = await Client.Put($"Users/{user.Id}", user);
            return result;
        }

        /// <summary>
        /// Both ids must be positive. For userId 7 and appId 3 the request is GET
        /// Users/7/LinkedUsers?appId=3.
        /// </summary>
        public async Task<IEnumerable<ManagedUser>> GetManagedUsers(long userId, long appId)
        {
            if (userId <= 0)
            {
                throw new ArgumentException($"{nameof(userId)} must be > 0");
            }

            if (appId <= 0)
            {
                throw new ArgumentException($"{nameof(appId)} must be > 0");
            }

            var url = $"Users/{userId}/LinkedUsers?appId={appId}";
            var linkedUsers = await Client.Get<IEnumerable<ManagedUser>>(url);
            return linkedUsers;
        }

        /// <summary>
        /// Builds the link request from its three arguments and posts it to the same
        /// LinkedUsers/Existing endpoint that LinkPermissionRequestToUsers uses.
        /// </summary>
        public async Task<LinkToExistingUserResponse> LinkToUser(long userId, long linkedUserId, PermissionCode[] requestedPermissions)
        {
            if (userId <= 0)
            {
                throw new ArgumentException($"{nameof(userId)} must be > 0");
            }

            if (linkedUserId <= 0)
            {
                throw new ArgumentException($"{nameof(linkedUserId)} must be > 0");
            }

            // An empty permissions array is rejected. The array is read directly, so it must not
            // be null.
            if (requestedPermissions.Length == 0)
            {
                throw new ArgumentException("Some permissions must be requested");
            }

            var url = $"Users/{userId}/LinkedUsers/Existing";

            var permissionsRequest = new LinkToExistingUserRequest()
            {
                UserId = userId,
                LinkedUserId = linkedUserId,
                Permissions = requestedPermissions
            };

            var result = await Client.Post<LinkToExistingUserRequest, LinkToExistingUserResponse>(url, permissionsRequest);
            return result;
        }

        /// <summary>
        /// Posts a request the caller has already built, unchanged. Only its UserId is checked, and
        /// that id also chooses the path, so linkRequest must not be null.
        /// </summary>
        public async Task<LinkToExistingUserResponse> LinkPermissionRequestToUsers(LinkToExistingUserRequest linkRequest)
        {
            if (linkRequest.UserId <= 0)
            {
                throw new ArgumentException($"{nameof(linkRequest.UserId)} must be > 0");
            }

            var url = $"Users/{linkRequest.UserId}/LinkedUsers/Existing";
            var result = await Client.Post<LinkToExistingUserRequest, LinkToExistingUserResponse>(url, linkRequest);
            return result;
        }

        /// <summary>
        /// Stores the request for its recipient, UserId, and returns it as stored.
        /// </summary>
        public async Task<PermissionRequestResult> SendPermissionRequest(PermissionRequestResult permissionRequest)
        {
            if (permissionRequest.UserId <= 0)
            {
                throw new ArgumentException($"{nameof(permissionRequest.UserId)} must be > 0");
            }

            var url = $"Users/{permissionRequest.UserId}/PermissionRequests";
            // The single-type Post sends a PermissionRequestResult and returns one, and the UserId
            // chooses the recipient's path.
            var result = await Client.Post(url, permissionRequest);
            return result;
        }

        /// <summary>
        /// Both ids must be positive; for userId 7 and linkedUserId 9 the request is DELETE
        /// Users/7/LinkedUsers/9.
        /// </summary>
        public async Task<bool> RemoveLinkedUserFromUser(long userId, long linkedUserId)
        {
            if (userId <= 0)
            {
                throw new ArgumentException($"{nameof(userId)} must be > 0");
            }

            if (linkedUserId <= 0)
            {
                throw new ArgumentException($"{nameof(linkedUserId)} must be > 0");
            }

            var url = $"Users/{userId}/LinkedUsers/{linkedUserId}";
            var result = await Client.Delete(url);
            return result;
        }

        /// <summary>
        /// Posts the image string as the body and returns the long that comes back; only userId is
        /// checked, not image.
        /// </summary>
        public async Task<long> SetActivePicture(long userId, string image)
        {
            if (userId <= 0)
            {
                throw new ArgumentException($"{nameof(userId)} must be > 0");
            }

            var url = $"Users/{userId}/ActivePicture";

            var result = await Client.Post<string, long>(url, image);
            return result;
        }

        /// <summary>
        /// Reads the same ActivePicture path that SetActivePicture posts to and returns the
        /// response as a string.
        /// </summary>
        public async Task<string> GetActivePicture(long userId)
        {
            if (userId <= 0)
            {
                throw new ArgumentException($"{nameof(userId)} must be > 0");
            }

            var url = $"Users/{userId}/ActivePicture";

            var base64EncodedPicture = await Client.Get<string>(url);
            return base64EncodedPicture;
        }

        /// <summary>
        /// All three ids must be positive. With 1, 2 and 3 the request is GET
        /// Users/1/PermissionRequests?linkedUserId=2&amp;requesterId=3.
        /// </summary>
        public async Task<PermissionsRequest> GetPermissionRequest(long userId, long linkedUserId, long requesterId)
        {
            if (userId <= 0)
            {
                throw new ArgumentException($"{nameof(userId)} must be > 0");
            }

            if (linkedUserId <= 0)
            {
                throw new ArgumentException($"{nameof(linkedUserId)} must be > 0");
            }

            if (requesterId <= 0)
            {
                throw new ArgumentException($"{nameof(requesterId)} must be > 0");
            }

            var url = $"Users/{userId}/PermissionRequests?linkedUserId={linkedUserId}&requesterId={requesterId}";
            var permissionRequest = await Client.Get<PermissionsRequest>(url);
            return permissionRequest;
        }

        /// <summary>
        /// Applies the same three checks and builds the same URI as GetPermissionRequest, but sends
        /// DELETE and returns its bool.
        /// </summary>
        public async Task<bool> RejectPermissionRequest(long userId, long linkedUserId, long requesterId)
        {
            if (userId <= 0)
            {
                throw new ArgumentException($"{nameof(userId)} must be > 0");
            }

            if (linkedUserId <= 0)
            {
                throw new ArgumentException($"{nameof(linkedUserId)} must be > 0");
            }

            if (requesterId <= 0)
            {
                throw new ArgumentException($"{nameof(requesterId)} must be > 0");
            }

            var url = $"Users/{userId}/PermissionRequests?linkedUserId={linkedUserId}&requesterId={requesterId}";
            var result = await Client.Delete(url);
            return result;
        }

        public async Task<PermissionsResponse> AnswerPermissionsRequest(PermissionsResponse permissionsResponse)
        {
            if (permissionsResponse.ResponderUserId <= 0)
            {
                throw new ArgumentException($"{nameof(PermissionsResponse.ResponderUserId)} must be > 0");
            }

            if (permissionsResponse.LinkedUserId <= 0)
            {
                throw new ArgumentException($"{nameof(PermissionsResponse.LinkedUserId)} must be > 0");
            }

            if (permissionsResponse.RequesterUserId <= 0)
            {
                throw new ArgumentException($"{nameof(PermissionsResponse.RequesterUserId)} must be > 0");
            }

            // Because of the null-conditional, a null RequestedPermissions yields null, which is
            // not equal to false. So a null collection passes this check, and only an empty one
            // throws.
            if (permissionsResponse.RequestedPermissions?.Any() == false)
            {
                throw new ArgumentException($"Some permissions must be requested");
            }

            // The responder's id chooses the path, and the whole response object is sent by PUT
            // and returned as the same type.
            var url = $"Users/{permissionsResponse.ResponderUserId}/PermissionRequests";

            var result = await Client.Put(url, permissionsResponse);
            return result;
        }

        public async Task<User> CreateLinkedUser(LinkToNewUserRequest linkToNewUserRequest)
        {
            if (linkToNewUserRequest == null)
            {
                throw new ArgumentNullException(nameof(linkToNewUserRequest) + " must not be null");
            }

            if (linkToNewUserRequest.LinkedUser == null)
            {
                throw new ArgumentNullException($"{nameof(linkToNewUserRequest.LinkedUser)} must not be null");
            }

            // Resets Id on the caller's own LinkedUser object before sending, so after the call
            // that object's Id is 0 whatever it held before.
            linkToNewUserRequest.LinkedUser.Id = 0;
            // UserId is not range-checked and goes into the path as given.
            var url = $"Users/{linkToNewUserRequest.UserId}/LinkedUsers/New";
            var result = await Client.Post<LinkToNewUserRequest, LinkToNewUserResponse>(url, linkToNewUserRequest);
            // Only the User part of the LinkToNewUserResponse is handed back to the caller.
            return result.User;
        }

        public async Task<MedicalDevice> AddMedicalDeviceToUser(long userId, MedicalDevice medicalDevice)
        {
            if (userId <= 0)
            {
                throw new ArgumentException($"{nameof(userId)} must be > 0");
            }
            if (medicalDevice == null)
            {
                throw new ArgumentNullException($"{nameof(medicalDevice)} must be not null");
            }

            // The serial number must be present; an empty string is rejected like null.
            if (String.IsNullOrEmpty(medicalDevice.SerialNumber))
            {
                throw new ArgumentException($"{nameof(medicalDevice.SerialNumber)} must not be null or empty");
            }

            // The single-type Post sends the MedicalDevice and returns the MedicalDevice from the
            // response.
            var result = await Client.Post<MedicalDevice>($"Users/{userId}/MedicalDevices", medicalDevice);
            return result;
        }

        public async Task<bool> RemoveMedicalDeviceFromUser(long userId, long medicalDeviceId)
        {
            if (userId <= 0)
            {
                throw new ArgumentException($"{nameof(userId)} must be > 0");
            }

            // Only userId is validated; medicalDeviceId goes into the path as given.
            var result = await Client.Delete($"Users/{userId}/MedicalDevices/{medicalDeviceId}");
            return result;
        }

        public async Task<bool> AddMedicalData(long userId, string medicalData)
        {
            if (userId <= 0)
            {
                throw new ArgumentException($"{nameof(userId)} must be > than 0");
            }

            if (String.IsNullOrEmpty(medicalData) == true)
            {
                throw new ArgumentException($"{nameof(medicalData)} can't be null or empty");
            }

            // The medical data is posted as a plain string body; empty input has already been
            // rejected above.
            var result = await Client.Post<String, bool>($"Users/{userId}/MedicalData", medicalData);
            return result;
        }

        public async Task<bool> AddFeedback(long userId, string feedbackText, FeedbackStatus feedbackStatus, bool requiresResponse, DateTime timestamp)
        {
            if (userId <= 0)
            {
                throw new ArgumentException($"{nameof(userId)} must be > than 0");
            }

            // The feedback fields are copied as given; feedbackText is not checked, so null or
            // empty text is posted unchanged.
            var feedbackItem = new FeedbackItem
            {
                UserId = userId,
                FeedbackText = feedbackText,
                FeedbackStatus = feedbackStatus,
                RequiresResponse = requiresResponse,
                Timestamp = timestamp
            };

            var result = await Client.Post<FeedbackItem, bool>($"Users/{userId}/Feedback", feedbackItem);
            return result;
        }

        public async Task<IEnumerable<MedicalDevice>> GetMedicalDevicesForUser(long userId)
        {
            if (userId <= 0)
            {
                throw new ArgumentException($"{nameof(userId)} must be > 0");
            }

            // GET of the user's medical devices, returned as the deserialized collection.
            var url = $"Users/{userId}/MedicalDevices";
            var medicalDevices = await Client.Get<IEnumerable<MedicalDevice>>(url);
            return medicalDevices;
        }

        public async Task<IEnumerable<Device>> GetMobileDevicesForUser(long userId)
        {
            if (userId <= 0)
            {
                throw new ArgumentException($"{nameof(userId)} must be > 0");
            }

            // Same pattern as the medical-device lookup, but on the MobileDevices path and
            // returning Device items.
            var url = $"Users/{userId}/MobileDevices";
            var devices = await Client.Get<IEnumerable<Device>>(url);
            return devices;
        }

        public async Task<IEnumerable<App>> GetApplicationsForUser(long userId)
        {
            if (userId <= 0)
            {
                throw new ArgumentException($"{nameof(userId)} must be > 0");
            }

            // GET of the apps linked to the user, deserialized as a collection of App.
            var url = $"Users/{userId}/Apps";
            var apps = await Client.Get<IEnumerable<App>>(url);
            return apps;
        }

        public async Task<MedicalDeviceOwnerResponse> GetUserForMedicalDevice(string serialNumber, MedicalDeviceType deviceType)
        {
            if (String.IsNullOrEmpty(serialNumber))
            {
                throw new ArgumentException("serialNumber must not be null or empty");
            }

            // deviceType is formatted with the enum's ToString, so a defined value appears by
            // member name. For serial ABC the URI is Users?serialNumber=ABC&deviceType= followed
            // by that name.
            var url = $"Users?serialNumber={serialNumber}&deviceType={deviceType}";
            var result = await Client.Get<MedicalDeviceOwnerResponse>(url);
            return result;
        }

        public async Task<MedicalDeviceOwnerResponse> GetUserForMedicalDevice(string serialNumber, MedicalDeviceType deviceType, Guid processorPatientId, string processorImplantSerial, ImplantType processorImplantType)
        {
            if (String.IsNullOrEmpty(serialNumber))
            {
                throw new ArgumentException("serialNumber must not be null or empty");
            }
            // Extends the same query with the processor fields. The Guid prints in its default
            // hyphenated form, a null processorImplantSerial becomes an empty value, and the
            // implant type prints by name.
            var url = $"Users?serialNumber={serialNumber}&deviceType={deviceType}&processorPatientId={processorPatientId}&processorImplantSerial={processorImplantSerial}&processorImplantType={processorImplantType}";
            var result = await Client.Get<MedicalDeviceOwnerResponse>(url);
            return result;
        }

        public async Task<IEnumerable<Policy>> GetPolicyStates(long userId)
        {
            if (userId <= 0)
            {
                throw new ArgumentException($"{nameof(userId)} must be > 0");
            }

            // Uses the same Policies path that the SetPolicyState overloads post to.
            var url = $"Users/{userId}/Policies";
            var result = await Client.Get<IEnumerable<Policy>>(url);
            return result;
        }


        public async Task<UserState> SetPolicyState(long userId, IDictionary<long, PolicyAcceptanceState> policyIds)
        {
            if (userId <= 0)
            {
                throw new ArgumentException($"{nameof(userId)} must be > 0");
            }

            var url = $"Users/{userId}/Policies";
            // Select is deferred, so the dictionary is read when the sequence is enumerated, not
            // on this line. An entry mapping id 5 to some state becomes a Policy with Id 5 and
            // that AcceptanceState.
            var policies = policyIds.Select(x => new Policy { Id = x.Key, AcceptanceState = x.Value });
            var result = await Client.Post<IEnumerable<Policy>, UserState>(url, policies);
            return result;
        }

        public async Task<UserState> SetPolicyState(long userId, IEnumerable<long> policyIds, PolicyAcceptanceState state)
        {
            if (userId <= 0)
            {
                throw new ArgumentException($"{nameof(userId)} must be > 0");
            }

            var url = $"Users/{userId}/Policies";
            // Gives every id the same state; the ids are not checked, and a repeated id is sent as
            // separate Policy entries.
            var policies = policyIds.Select(x => new Policy { Id = x, AcceptanceState = state });
            var result = await Client.Post<IEnumerable<Policy>, UserState>(url, policies);
            return result;
        }

        public async Task<UserState> SetPolicyState(long userId, long policyId, PolicyAcceptanceState state)
        {
            // Wraps the single id in a one-element array and delegates, so userId is checked in
            // the IEnumerable overload.
            var result = await SetPolicyState(userId, new[] { policyId }, state);
            return result;
        }

        public async Task<IEnumerable<UserSummary>> GetUserSummaries(int resultsPerPage = 10, int pageIndex = 0, bool isWithEmail = false)
        {
            if (resultsPerPage <= 0)
            {
                throw new ArgumentException($"{nameof(resultsPerPage)} must be > 0");
            }

            if (resultsPerPage < 0)
            {
                throw new ArgumentException($"{nameof(pageIndex)} must be >= 0");
            }

            // With the default arguments the URI is Users?resultsPerPage=10&pageIndex=0. When
            // isWithEmail is true, &isWithEmail=true is appended; when it is false, nothing is
            // added.
            var url = $"Users?resultsPerPage={resultsPerPage}&pageIndex={pageIndex}" + (isWithEmail ? "&isWithEmail=true" : "");

            var userSummaries = await Client.Get<IEnumerable<UserSummary>>(url);
            return userSummaries;
        }

        public async Task<bool> SetDeviceLocation(long managerId, DeviceLocation deviceLocation)
        {
            // Wraps the one location in an array so the collection overload does all the checks,
            // including the null check on the item.
            var result = await SetDeviceLocation(managerId, new DeviceLocation[] {deviceLocation});
            return result;
        }

        public async Task<bool> SetDeviceLocation(long managerId, IEnumerable<DeviceLocation> deviceLocations)
        {
            if (managerId <= 0)
            {
                throw new ArgumentException($"{nameof(managerId)} must be > 0");
            }

            // Every item is checked before anything is sent, so one bad entry throws and no
            // request is made. An empty collection passes the checks and is posted empty.
            foreach (var deviceLocation in deviceLocations)
            {
                // A null entry throws with the same UserId message as a non-positive
                // DeviceOwnerUserId.
                if (deviceLocation == null || deviceLocation.DeviceOwnerUserId <= 0)
                {
                    throw new ArgumentException("Device UserId must be > 0");
                }

                if (deviceLocation.DeviceId <= 0)
                {
                    throw new ArgumentException($"{nameof(deviceLocation.DeviceId)} must be > 0");
                }
            }

            // The manager's id chooses the path, while each item names its own device owner and
            // device.
            var url = $"Users/{managerId}/LinkedUsers/DeviceLocations";
            var result = await Client.Post<IEnumerable<DeviceLocation>, bool>(url, deviceLocations);
            return result;
        }

        public async Task<IEnumerable<DeviceLocation>> GetDeviceLocations(long userId)
        {
            if (userId <= 0)
            {
                throw new ArgumentException($"{nameof(userId)} must be > 0");
            }

            // Reads from the same path that SetDeviceLocation posts to, with userId in the manager
            // position.
            var url = $"Users/{userId}/LinkedUsers/DeviceLocations";
            var result = await Client.Get<IEnumerable<DeviceLocation>>(url);
            return result;
        }
    }
}
