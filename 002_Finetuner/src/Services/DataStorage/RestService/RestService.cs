/*
 * Wraps a backend API client behind IFinetunerRestApi. Most instance methods pass straight through
 * to a sub-client on Client (User, MedicalDevice, Goals, Notifications, UserApp and others),
 * converting app models to backend DTOs and back where needed. A lazily built singleton, reached
 * through Instance, sets up its client with certificate pinning for the backend host, an API key,
 * the device Udid and the stored backend token; a second public constructor takes an injected
 * client and connectivity source instead. TryAndHandleRemoteRequest is the shared guard around
 * remote calls: it checks connectivity through Instance, runs the request, and turns failures into
 * an InformationItem, logging out or returning to the welcome page on session or app-version
 * errors. Backend notifications become localized view-model entries, and the remote-control widget
 * order is kept as JSON in the per-user app configuration.
 */
using Finetuner.Abstractions;
using Finetuner.Configuration.RemoteControlWidgetOrdering;
using Finetuner.Extensions.Goal;
using Finetuner.Extensions.Goal.Backend;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Models.Goal;
using Finetuner.Repositories.NotificationsRepository.Contracts;
using Finetuner.Resource;
using Finetuner.Services.Authentication;
using Finetuner.Services.Authentication.TokenManagement;
using Finetuner.Views.Base;
using Finetuner.ViewModels;
using Welsarex.Asgard.Backend.ApiClient;
using Welsarex.Asgard.Backend.ApiClient.AbstractionLayer;
using Welsarex.Asgard.Backend.ApiClient.HttpApiClient;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;
using Welsarex.Asgard.Backend.Models.DTO.DataDecryption;
using Welsarex.Asgard.Backend.Models.DTO.DeviceEncryptionKeys;
using Welsarex.Asgard.Backend.Models.DTO.Goals;
using Welsarex.Asgard.Backend.Models.Notifications;
using Welsarex.Core;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using PolicyName = Welsarex.Asgard.Backend.Models.DTO.Policy;
using MedicalDevice = Finetuner.Models.MedicalDevice;
using DataLoggingGoal = Finetuner.Models.Goal.DataLoggingGoal;
using ImplantType = Finetuner.Models.ImplantType;

namespace Finetuner.Services.DataStorage.RestService
{
	/// <summary>
	/// Implements IFinetunerRestApi. It is normally used through the static Instance, but it can
	/// also be built around a supplied IClient.
	/// </summary>
	public class RestService:IFinetunerRestApi
	{
        private const string apiKey = "YOUR_API_KEY";
        // The backend's address comes from the setting FINETUNER_BACKEND_URL; by default the backend
        // replacement on this machine.
        private static readonly Uri backend = new Uri(Environment.GetEnvironmentVariable("FINETUNER_BACKEND_URL") ?? "http://127.0.0.1:5080");
        private static readonly string awsUrl = backend.GetLeftPart(UriPartial.Authority);
        /// <summary>
        /// Uri.Port gives the explicit port, or the scheme's default (80 for http, 443 for https)
        /// when the address has none. IsConnected probes this port.
        /// </summary>
        private static readonly int connectionCheckPort = backend.Port;
        /// <summary>
        /// Hex hash strings given to the pinning validator for the awsUrl host. The handler built
        /// in the private constructor checks server certificates against this set.
        /// </summary>
        private readonly HashSet<string> certHashes = new HashSet<string>
        {
            "2b071c59a0a0ae76b0eadb2bad23bad4580b69c3601b630c2eaf0613afa83f92",
            "f7ecded5c66047d28ed6466b543c40e0743abe81d109254dcf845d4c2c7853c5",
            "36abc32656acfc645c61b71613c4bf21c787f5cabbee48348d58597803d7abc9",
            "7f4296fc5b6a4e3b35d3c369623e364ab1af381d8fa7121533c9d6c633ea2461",
            "fbe3018031f9586bcbf41727e417b7d1c45c2f47f93be372a17b96b50757d5a2"
        };

        private static readonly string baseUri = awsUrl;
	    /// <summary>
	    /// Null when the instance comes from the private constructor. IsConnected then falls back
	    /// to CrossConnectivity and a reachability probe.
	    /// </summary>
	    private readonly IConnectivity connectivity;
        /// <summary>
        /// Sent as the application id on managed-user and user-app configuration calls, so the
        /// stored widget order is kept per user and per app.
        /// </summary>
        private const int appId = 1;
		/// <summary>
		/// Sent with Login and with the language-only GetResources overload.
		/// </summary>
		private const int appVersionId = 3;

		private static readonly string apiUri = awsUrl + "/api/Finetuner/2.0.4";

		/// <summary>
		/// Shared instance. The Instance getter creates it on first read unless the setter has
		/// assigned one first.
		/// </summary>
		private static IFinetunerRestApi instance;

		public IClient Client { get; set; }

		/// <summary>
		/// Builds the pinned client used by the singleton. The pinning callback is attached to the
		/// handler before the handler is given to the client factory, so requests sent through this
		/// handler are checked against the hashes. The Udid and backend token are read once here;
		/// Client.UserKey keeps that token until something assigns it again.
		/// </summary>
		private RestService(ITokenManagementService tokenManagementService)
		{
            var pinning = new SubjectPublicKeyInformationValidator(new[]
            {
                new HostnameRootCertSubjectPublicKeyInfoHashes(awsUrl, certHashes)
            });
            HttpClientHandler handler = new HttpClientHandler();
            // The callback's boolean result decides whether the server certificate is accepted for
            // the connection.
            handler.ServerCertificateCustomValidationCallback += pinning.ValidateSubjectPublicKeyInformation;

            Client = new HttpClientFactory(apiUri, handler, true).GetClient();

            // The API key, device Udid and user token all travel with the client, so the
            // forwarding methods below pass none of them themselves.
            Client.ApiKey = apiKey;
            var udid = DependencyService.Get<ISettings>().GetGuid();
            Client.Udid = udid;
            Client.UserKey = tokenManagementService.GetBackendToken();
		}

        /// <summary>
        /// Uses the given client as is: ApiKey, Udid and UserKey are not set and no pinning handler
        /// is added. Connectivity checks then use only the injected flag.
        /// </summary>
        public RestService(IClient client, IConnectivity connectivity)
        {
            Client = client;
            this.connectivity = connectivity;
        }

		public static IFinetunerRestApi Instance
		{
			// On a static accessor, Synchronized locks on the type. Concurrent first reads
			// therefore create only one RestService.
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				// App.Services must be able to resolve ITokenManagementService at first access,
				// because the private constructor reads the backend token immediately.
				instance = instance ?? new RestService(App.Services.FindService<ITokenManagementService>());
				return instance;
			}
			// Replacing the instance also changes which object TryAndHandleRemoteRequest uses for
			// its connectivity check.
			set => instance = value;
		}

	    public async Task<bool> IsConnected()
	    {
	        // With injected connectivity only the local flag is used. Without it, the backend host
	        // must also answer on its port within 5000 ms.
	        if (connectivity != null) return connectivity.IsConnected;

	        bool isConnected = CrossConnectivity.Current.IsConnected;
	        // The remote probe runs only when the local flag is true, so an offline device returns
	        // false at once instead of waiting up to the 5000 ms timeout.
	        if (isConnected) isConnected = await CrossConnectivity.Current.IsRemoteReachable(awsUrl, connectionCheckPort, 5000);
	        return isConnected;
	    }


        public async Task<User> GetUser(long id)
		{
			return await Client.User.Read(id);
		}

		public async Task<LoginResult> Login(string accessToken, string notificationToken, string languageCode)
		{
			// appVersionId (3) identifies this app version to the backend at login, along with the
			// push notification token and language.
			var result = await Client.User.Login(accessToken, appVersionId, notificationToken, languageCode);
			return result;
		}
		public async Task<bool> Logout(long userId)
		{
			var result = await Client.User.Logout(userId);
			return result;
		}
		public async Task<long> SetUserPicture(long userId, string image)
		{
			return await Client.User.SetActivePicture(userId, image);

		}
		public async Task<string> GetUserPicture(long userId)
		{
			return await Client.User.GetActivePicture(userId);

		}
		public async Task<string> GetMedicalDevicePicture(long deviceId)
		{
			return await Client.MedicalDevice.GetActivePicture(deviceId);

		}
		public async Task<bool> AddMedicalData(long userId, string medicalData)
		{
			return await Client.User.AddMedicalData(userId, medicalData);

		}

		public async Task<long> SetMedicalDevicePicture(long medicalDeviceId, string image)
		{
			return await Client.MedicalDevice.SetActivePicture(medicalDeviceId, image);
		}
		public async Task<IEnumerable<Welsarex.Asgard.Backend.Models.DTO.MedicalDevice>> GetMedicalDevices(long userId)
		{
			return await Client.User.GetMedicalDevicesForUser(userId);
		}

		public async Task<bool> RemoveMedicalDevice(MedicalDevice medDev, FinetunerUser user)
		{
			return await Client.User.RemoveMedicalDeviceFromUser(user.Id, medDev.Id);
		}

		/// <summary>
		/// Changes md in place. OwnerId is set before conversion so the DTO carries the owner, and
		/// the id assigned by the server is written back into md.Id. Returns true when that id is
		/// nonzero.
		/// </summary>
		public async Task<bool> StoreMedicalDevice(FinetunerUser finetunerUser, MedicalDevice md)
		{
			md.OwnerId = finetunerUser.Id;
			var medDev = await Client.User.AddMedicalDeviceToUser(finetunerUser.Id, md.ToBackendMedicalDevice());
			md.Id = medDev.Id;
			return medDev.Id != 0;
		}

		/// <summary>
		/// Not async: the returned task is the client's own. Select is lazy, so each
		/// ToBackendMedicalDevice conversion runs only when the client enumerates the sequence.
		/// </summary>
		public Task<IEnumerable<Welsarex.Asgard.Backend.Models.DTO.MedicalDevice>> UpdateMedicalDevices(
			IEnumerable<MedicalDevice> medicalDevices)
		{
			var opt = medicalDevices.Select(device => device.ToBackendMedicalDevice());
			return Client.MedicalDevice.UpdateMedicalDevices(opt);
		}

		/// <summary>
		/// The picture is uploaded only for a non-empty string and only after the device update
		/// succeeds. Its result is not checked. Success means the server returned a device with the
		/// same Id.
		/// </summary>
		public async Task<bool> UpdateMedicalDevice(MedicalDevice medicalDevice, string updatedPicture = "")
		{
			var medDev = await Client.MedicalDevice.UpdateMedicalDevice(medicalDevice.ToBackendMedicalDevice());
			if (!string.IsNullOrEmpty(updatedPicture))
				await Client.MedicalDevice.SetActivePicture(medicalDevice.Id, updatedPicture);
			return medicalDevice.Id == medDev.Id;
		}

		public async Task<MedicalDeviceOwnerResponse> GetUserForMedicalDevice(MedicalDevice medDev)
		{
			// The backend device type is derived from both the app's device Type and its
			// ProcessorType.
			return await Client.User.GetUserForMedicalDevice(medDev.SerialNumber,
				ProcessorTypeConverter.ToBackendMedicalDeviceType(medDev.Type, medDev.ProcessorType));
		}
        /// <summary>
        /// Variant that also sends the processor's patient id, implant serial number and implant
        /// type, converted to the backend implant type. Exceptions from the call surface at the
        /// await.
        /// </summary>
        public async Task<MedicalDeviceOwnerResponse> GetUserForMedicalDevice(MedicalDevice medicalDevice, Guid processorPatientId, string processorImplantSerialNumber, ImplantType processorImplantType)
        {
            var responseTask = Client.User.GetUserForMedicalDevice(medicalDevice.SerialNumber, 
                ProcessorTypeConverter.ToBackendMedicalDeviceType(medicalDevice.Type, medicalDevice.ProcessorType),
                processorPatientId, 
                processorImplantSerialNumber,
                ImplantTypeConverter.ToBackendProcessorImplantType(processorImplantType));
            return await responseTask;
        }
		public async Task<User> Update(FinetunerUser finetunerUser)
		{
			var result = await Client.User.Update(finetunerUser.ToBackendUser());
			return result;
		}

		public async Task<bool> Delete(long userId)
		{
			var result = await Client.User.DeleteUser(userId);
			return result;
		}

		public async Task<UserState> SetPolicyState(long policyId, long userId, PolicyAcceptanceState state)
		{
			var result = await Client.User.SetPolicyState(userId, policyId, state);
			return result;
		}
		public async Task<UserState> SetPolicyState(long userId, IDictionary<long, PolicyAcceptanceState> policyStates)
		{
			var result = await Client.User.SetPolicyState(userId, policyStates);
			return result;
		}

		/// <summary>
		/// managed.Id is reset to 0 before conversion so the backend receives a user without an id.
		/// Afterwards the id of the created linked user is written back. Returns true whenever the
		/// call completes without throwing.
		/// </summary>
		public async Task<bool> CreateManagedUser(FinetunerUser manager, FinetunerUser managed)
		{
		    managed.Id = 0;
            var linkToUserRequest = new LinkToNewUserRequest
			{
				LinkedUser = managed.ToBackendUser(),
				UserId = manager.Id
			};
			var managedUser = await Client.User.CreateLinkedUser(linkToUserRequest);
			managed.Id = managedUser.Id;
			return true;
		}

		public async Task<IEnumerable<ManagedUser>> GetManagedUsers(long userId)
		{
			// appId restricts the result to users managed within this application.
			var result = await Client.User.GetManagedUsers(userId, appId);
			return result;
		}

		public async Task<bool> RemoveManagedUser(long managerId, long managedId)
		{
			return await Client.User.RemoveLinkedUserFromUser(managerId, managedId);
		}

		/// <summary>
		/// Sends a request to manage for the loggedIn user send by a manager.
		/// </summary>
		/// <param name="manager">The user requesting management permissions.</param>
		/// <param name="toBeManaged">The user for who the permission are requested.</param>
		/// <returns>True on success false on failure.</returns>
		public async Task<bool> SendRequestToManageToAllGuardians(FinetunerUser manager, FinetunerUser toBeManaged)
		{
			// The same three permissions are always requested: view, modify and remote processor
			// control.
			var permissions = new PermissionCode[]
			{
                PermissionCode.AllowView,
                PermissionCode.AllowModify,
                PermissionCode.RemoteProcessorControl
			};
			var linkRequest = new LinkToExistingUserRequest
			{
				ManagedEmail = toBeManaged.Email,
				RequestedPermissions = permissions,
				UserId = manager.Id
			};
            // Two steps: the link request yields guardian, requester, time and permission data,
            // which are copied into a PermissionRequestResult and sent as the actual request. Only
            // a null result from the second call gives false; exceptions from either call
            // propagate.
            var response = await Client.User.LinkPermissionRequestToUsers(linkRequest);

            var permissionRequest = new PermissionRequestResult
            {
                LinkedUserId = response.LinkedUserId,
                UserId = response.GuardianId,
                RequestedPermissions = response.RequestedPermissions,
                RequestTime =  response.RequestTime,
                RequesterId = response.RequesterId
            };
            var responseResult = await Client.User.SendPermissionRequest(permissionRequest);
            if (responseResult == null)
                return false;
		    return true;
		}

		/// <summary>
		/// Updates the permission for a managedUser
		/// </summary>
		/// <param name="requesterId">The user that requested the permissions.</param>
		/// <param name="responderId">The user answering the request.</param>
		/// <param name="managedUserId">The Id of the user that the user can edit.</param>
		/// <param name="permissions">A enumeration of permission codes.</param>
		/// <returns>True on success, false on failure (server error)</returns>
		public async Task<bool> UpdateUserPermissions(long requesterId, long responderId, long managedUserId, IEnumerable<PermissionStatus> permissions)
		{
			var permissionResponse = new PermissionsResponse
			{
				ResponderUserId = responderId,
				RequesterUserId = requesterId,
				LinkedUserId = managedUserId,
				RequestedPermissions = permissions
			};
			var resp = await Client.User.AnswerPermissionsRequest(permissionResponse);
		    // Success is judged only by the response echoing all three ids; the permission
		    // contents are not compared.
		    return resp.LinkedUserId == managedUserId &&
		           resp.RequesterUserId == requesterId &&
		           resp.ResponderUserId == responderId;
		}
        public async Task<bool> DidAlreadySendPermissionRequest(long loggedInUserId, long managedUserId, long requesterId)
        {
            var permissionsRequest = await Client.User.GetPermissionRequest(loggedInUserId, managedUserId, requesterId);
            // A request counts as already sent when it holds at least one requested permission.
            return permissionsRequest.RequestedPermissions.Any();
        }

		public async Task<string> GetHardwareKey(Welsarex.Asgard.Backend.Models.Common.MedicalDeviceType medicalDeviceType, string deviceId)
		{
		    return await Client.HardwareKey.GetHardwareKey(medicalDeviceType, deviceId);
		}

		public async Task<DeviceEncryptionKeySet> GetDeviceEncryptionKeySet()
		{
		    return await Client.DeviceEncryptionKeys.GetDeviceEncryptionKeys();
		}

		public async Task<ProcessorPatientInformation> GetProcessorPatientInformation(byte[] patientBinaryData)
		{
		    return await Client.DataDecryption.DecryptPatientData(patientBinaryData);
		}

		public async Task<AppVersionData> GetAppVersionData()
		{
			// Uses fixed app name and version literals, not appId or appVersionId.
			var appData = await Client.App.GetAppVersionData("AudioKey", "1.0");
			return appData;
		}

		public async Task<IEnumerable<DeviceLocation>> GetLocations(long managerId)
		{
			var appData = await Client.User.GetDeviceLocations(managerId);
			return appData;
		}
		public async Task<bool> UpdateLocation(long managerId, IEnumerable<DeviceLocation> devicesLocation)
		{
			var success = await Client.User.SetDeviceLocation(managerId, devicesLocation);
			return success;
		}

        /// <summary>
        /// Turns each backend notification into a view-model entry. Its type comes from the class
        /// NotificationFactory builds from the properties, and the message and title come from
        /// localized resources chosen by that type.
        /// </summary>
        public async Task<List<ViewModels.SettingsVM.Notification>> GetNotificationsForUser(long userId)
        {
            var notifications = await Client.Notifications.GetNotifications(userId);
            var result = new List<ViewModels.SettingsVM.Notification>();
            foreach (var notification in notifications)
            {
                var data = notification.Properties;
                var notificationType = NotificationFactory.Construct(data).GetType();
                // If the timestamp is missing or cannot be parsed, the entry keeps
                // default(DateTime), 0001-01-01 00:00.
                var time = new DateTime();
                try
                {
                    // InvariantCulture makes the parse independent of the device's locale.
                    time = DateTime.Parse(data[NotificationFields.TimeStamp],
                        CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    // ignored
                }
                var message = "";
                var title = "";
                // Types that match no branch keep an empty message and title. Their title then
                // falls back to the requester name below.
                if (notificationType == typeof(PermissionRequestNotification))
                {
                    message = string.Format(AppResource.Notification_Guardian_PermissionRequest_txt,
                        data[NotificationFields.RequesterName].Trim(),
                        data[NotificationFields.ManagedUserName].Trim());
                    title = AppResource.General_GuardianRequest_txt;
                }
                else if (notificationType == typeof(PermissionsChangedNotification))
                {
                    message = string.Format(AppResource.Notifiaction_Guardian_PermissionChanged_txt,
                        data[NotificationFields.RequesterName].Trim(),
                        data[NotificationFields.ManagedUserName].Trim());
                }
                else if (notificationType == typeof(PermissionsAcceptedNotification))
                {
                    message = string.Format(AppResource.Notification_Guardian_PermissionResponse_txt,
                        data[NotificationFields.RequesterName].Trim(),
                        data[NotificationFields.ManagedUserName].Trim());
                    title = AppResource.Notification_Guardian_RequestApproved_title;
                }
                else if (notificationType == typeof(PermissionsRejectedNotification))
                {
                    // Chooses the text by perspective. If the stored RequesterId string equals the
                    // main user's id (for example "42" and 42.ToString()), the main user's own
                    // request was rejected; otherwise someone else's request was.
                    if (string.Compare(data[NotificationFields.RequesterId], Settings.MainUser.Id.ToString()) == 0)
                        message = string.Format(AppResource.Notification_Guardian_RequestRejected_txt,
                            data[NotificationFields.ManagedUserName].Trim() );
                    else
                        message = string.Format(AppResource.Notification_Guardian_PermissionRejected_txt,
                        data[NotificationFields.RequesterName].Trim(),
                        data[NotificationFields.ManagedUserName].Trim());
                    title = AppResource.Notification_Guardian_RequestRejected_title;
                }
                else if (notificationType == typeof(MedicalDeviceRemovedNotification))
                {
                    // The recipient must be the main user or one of its managed users. Otherwise
                    // the notification is skipped and left out of the result entirely.
                    long recipientId = Convert.ToInt64(data["UserId"]);
                    FinetunerUser recipient = Settings.MainUser.Id == recipientId ? 
                        Settings.MainUser : 
                        Settings.MainUser.ManagedUsers.FirstOrDefault(man => man.Id == recipientId);
                    if (recipient == null)
                    {
                        continue;
                    }
                    
                    // Trim removes the joining space when one name part is empty. For example,
                    // "Ann" and "" give "Ann".
                    string recipientName = (recipient.FirstName + " " + recipient.LastName).Trim();
                    message = string.Format(AppResource.Notification_Guardian_RemoveProcessor_txt, recipientName);
                    title = AppResource.Notification_Guardian_RemoveProcessor_title;
                }


                result.Add(
                    new ViewModels.SettingsVM.Notification
                    {
                        Title = string.IsNullOrEmpty(title) ? data[NotificationFields.RequesterName].Trim() : title,
                        Type = notificationType,
                        Description = message,
                        TimeStamp = time,
                        Properties = data
                    });
            }
            // Reverses the order returned by the backend. Items a, b, c are returned as c, b, a.
            result.Reverse();
            return result;
        }

        /// <summary>
        /// The explicit interface member forwards to the static method. Even on an injected
        /// instance, the connectivity check therefore goes through Instance, not this object.
        /// </summary>
        async Task<Tuple<object, InformationItem>> IFinetunerRestApi.TryAndHandleRemoteRequest(
            Func<Task<object>> request) => await TryAndHandleRemoteRequest(request);

        /// <summary>
        /// Returns a tuple of the request result and an InformationItem. The result stays null when
        /// the device is offline or the request throws. Exceptions from the connectivity check or
        /// the request are caught here and reported through the item.
        /// </summary>
        public static async Task<Tuple<object, InformationItem>> TryAndHandleRemoteRequest(Func<Task<object>> request)
        {
            object result = null;
            var error = new InformationItem();

            try
            {
                if (await Instance.IsConnected())
                    result = await request();
                else
                {
                    error.Title = AppResource.General_NoInternet_error;
                    error.Description = AppResource.General_ConnectInternet_error;
                }
                
            }
            catch (Exception e)
            {
                var backendException = e as HttpResponseException;
                // Argument exceptions and backend errors with any code other than the two
                // session-related codes get the generic "request failed" message.
                if (e is ArgumentNullException || e is ArgumentException ||
                    (backendException != null &&
                     backendException.BackEndError != null &&
                     backendException.BackEndError.BackEndErrorCode != BackEndErrorCode.BackendTokenInvalid &&
                     backendException.BackEndError.BackEndErrorCode != BackEndErrorCode.AppIdorVersionIdInv))
                {
                    error.Title = AppResource.General_Error_error;
                    error.Description = AppResource.General_RequestToServerFailed_error;
                }
                else switch (backendException?.BackEndError?.BackEndErrorCode)
                {
                    case BackEndErrorCode.BackendTokenInvalid:
                    {
                        error.Title = AppResource.General_Error_error;
                        error.Description = AppResource.General_RequestToServerFailed_error;
                        // Logout happens only when the main page is a MasterDetailPage whose
                        // master is bound to a DrawerViewModel. Otherwise only the error text is
                        // set.
                        if (!(Application.Current.MainPage is MasterDetailPage masterDetail) ||
                            !(masterDetail.Master.BindingContext is DrawerViewModel drawerVm))
                        {
                            break;
                        }
                        await drawerVm.LogoutAsync();
                        break;
                    }
                    case BackEndErrorCode.AppIdorVersionIdInv:
                    {
                        error.Title = AppResource.General_Error_error;
                        error.Description = AppResource.General_RequestToServerFailed_error;
                        if (!(Application.Current.MainPage is MasterDetailPage masterDetail) ||
                            !(masterDetail.Master.BindingContext is DrawerViewModel drawerViewModel))
                        {
                            break;
                        }
                        // Only a single modal BaseNavigationPage is popped before the welcome page
                        // is shown. A deeper modal stack is left as it is.
                        if (masterDetail.Navigation.ModalStack.Count == 1)
                        {
                            if (masterDetail.Navigation.ModalStack[0] is BaseNavigationPage navPage)
                            {
                                await masterDetail.Navigation.PopModalAsync();
                            }
                        }

                        // The welcome page is shown before storage is cleared and stateful
                        // services are reset.
                        var logoutService = App.Services.FindService<ILogoutService>();
                        await drawerViewModel.ShowWelcomePage();
                        logoutService.ClearStorageAndResetStatefulServices();

                        break;
                    }
                    default:
                        error.Title = AppResource.General_Error_error;
                        error.Description = AppResource.General_ServerNotreachable_error;
                        break;
                }
            }

            var response = new Tuple<object, InformationItem>(result, error);
            return response;
        }

        

        public async Task<bool> RejectPermissionRequestAsync(long userId, long linkedUserId, long requesterId)
	    {
	        var success = await Client.User.RejectPermissionRequest(userId, linkedUserId, requesterId);
	        return success;
	    }

        public async Task<byte[]> GetUserManual(string language, string appVersion, string region = "")
        {
            // Returns the app manual as raw bytes for the given language and app version.
            return await Client.App.GetAppManual(language, appVersion, "");

        }

        public async Task<IEnumerable<PolicyName>> GetPolicyStates(long userId)
        {
            return await Client.User.GetPolicyStates(userId);
        }

        public async Task<IEnumerable<BackendResource>> GetResources(IEnumerable<long> resourceIds, string languageCode, string region, bool includeContent)
        {
            return await Client.Resources.GetResources(resourceIds, languageCode, region, includeContent);
        }

        public async Task<IEnumerable<BackendResource>> GetResources(string languageCode, string region, bool includeContent)
        {
            // appVersionId selects the resources of this app version, rather than an explicit id
            // list as in the overload above.
            return await Client.Resources.GetResources(appVersionId, languageCode, region, includeContent);
        }

        public async Task<RemoteControlWidgetOrderStored> GetRemoteControlWidgetOrder(long userId)
        {
            // The widget order is stored as a JSON string in the user's configuration record for
            // appId.
            var userApplicationConfiguration = await Client.UserApp.GetUserApp(userId, appId);

            // A null, empty or whitespace-only configuration yields a new default order instead of
            // a deserialization attempt.
            if (userApplicationConfiguration.Configuration == null || 
                userApplicationConfiguration.Configuration.Trim().Length == 0)
                return new RemoteControlWidgetOrderStored();

            return JsonConvert.DeserializeObject<RemoteControlWidgetOrderStored>(userApplicationConfiguration.Configuration);
        }

        public async Task UpdateRemoteControlWidgetOrder(long userId, RemoteControlWidgetOrderStored remoteControlWidgetOrderStored)
        {   
            // Replaces the whole stored configuration string with the serialized order. It is the
            // counterpart of GetRemoteControlWidgetOrder.
            await Client.UserApp.UpdateUserAppConfig(new UserApplicationConfiguration
            {
                AppId = appId,
                UserId = userId,
                Configuration = JsonConvert.SerializeObject(remoteControlWidgetOrderStored)
            });
        }

        public async Task<IEnumerable<DataLoggingGoal>> GetActiveGoals(long userId)
        {
            var result = await Client.Goals.GetActiveGoals(userId);

            // Backend goal DTOs are converted to local DataLoggingGoal models.
            return result.ToLocalDataLoggingGoalEnumerable();
        }

        public async Task<IEnumerable<DataLoggingGoal>> GetAllGoalsHistory(long userId, bool? isAchieved, DateTime? fromdate, DateTime? toDate, int count, int offset)
        {
            // The filters, count and offset are passed on unchanged, so paging and date limits are
            // applied by the backend.
            var result = await Client.Goals.GetGoalHistory(userId, isAchieved, fromdate, toDate, count, offset);

            return result.ToLocalDataLoggingGoalEnumerable();
        }

        public async Task<DataLoggingGoal> SetGoal(DataLoggingGoal createdGoal)
        {
            // The goal returned by the backend, converted back to a local model, is what callers
            // should keep.
            var result = await Client.Goals.SetGoal(createdGoal.ToBackendDataLoggingGoal());

            return result.ToLocalDataLoggingGoal();
        }

        public async Task<bool> UpdateAchievements(IEnumerable<DataLoggingGoal> goalsToUpdate)
        {
            // Maps each goal id to the backend level of its highest achievement. That single level
            // per goal is what the backend receives.
            var updatedLevelsOfAchievementDictionary =
                new Dictionary<long, Welsarex.Asgard.Backend.Models.DTO.Goals.LevelOfAchivement>();

            foreach (var goal in goalsToUpdate)
            {
                // Picks the highest level among the goal's achievements. For example, levels 1, 3
                // and 2 give 3, and the first achievement with level 3 is converted.
                var goalHighestAchievementLevel = goal.Achievements.Max(x => x.AchievementLevel);
                var backendGoalAchievement = goal.Achievements.FirstOrDefault(x => x.AchievementLevel == goalHighestAchievementLevel).ToBackendGoalAchievement();
                // Dictionary.Add throws ArgumentException if two goals in the input share an Id.
                updatedLevelsOfAchievementDictionary.Add(goal.Id, backendGoalAchievement.AchievementLevel);
            }
            return await Client.Goals.UpdateAchievements(updatedLevelsOfAchievementDictionary);
        }

        public async Task<bool> DeactivateGoals(IEnumerable<long> goalIds)
        {
            return await Client.Goals.DeactivateGoals(goalIds);
        }

        public async Task<bool> UpdateInitialValues(List<(long, int, DateTime)> updatedValues)
        {
            // The tuples are forwarded unchanged; no conversion happens here.
            return await Client.Goals.UpdateInitialValues(updatedValues);
        }
    }
}
