/*
 * Declares the app's calls to its backend REST service: login and logout, users and pictures,
 * medical devices and their owners, managed users and permissions, device keys, notifications,
 * policies, resources, widget order and data logging goals. Every method returns a Task, and the
 * only other member is the settable Client property holding the underlying API client. Many writes
 * return a bool for success, while reads return backend DTOs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Finetuner.Models;
using Finetuner.Configuration.RemoteControlWidgetOrdering;
using Finetuner.ViewModels.SettingsVM;
using Welsarex.Asgard.Backend.ApiClient.AbstractionLayer;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;
using Welsarex.Asgard.Backend.Models.DTO.DataDecryption;
using Welsarex.Asgard.Backend.Models.DTO.DeviceEncryptionKeys;
using Welsarex.Asgard.Backend.Models.Notifications;
using Xamarin.Forms.Internals;
using Finetuner.Models.Goal;
using MedicalDevice = Welsarex.Asgard.Backend.Models.DTO.MedicalDevice;
using LoginResult = Welsarex.Asgard.Backend.Models.DTO.LoginResult;
using Notification = Finetuner.ViewModels.SettingsVM.Notification;
using ImplantType = Finetuner.Models.ImplantType;

namespace Finetuner.Services.DataStorage
{
    public interface IFinetunerRestApi
    {
        Task<LoginResult> Login(string accessToken, string notificationsToken, string languageCode);
        Task<bool> Logout(long userId);
        IClient Client { get; set; }
        Task<User> Update(FinetunerUser finetunerUser);
        /// <summary>
        /// Two overloads set policy acceptance: one policy at a time, or many at once as a
        /// dictionary keyed by policy ID; both return the updated user state.
        /// </summary>
        Task<UserState> SetPolicyState(long policyId, long userId, PolicyAcceptanceState state);
        Task<UserState> SetPolicyState(long userId, IDictionary<long, PolicyAcceptanceState> policyStates);
        Task<AppVersionData> GetAppVersionData();
        Task<bool> IsConnected();
        Task<User> GetUser(long id);
        Task<long> SetUserPicture(long userId, string image);
        Task<string> GetUserPicture(long userId);
        Task<string> GetMedicalDevicePicture(long deviceId);
        Task<bool> AddMedicalData(long userId, string medicalData);
        Task<long> SetMedicalDevicePicture(long medicalDeviceId, string image);
        Task<IEnumerable<DeviceLocation>> GetLocations(long managerId);
        Task<bool> UpdateLocation(long managerId, IEnumerable<DeviceLocation> devicesLocation);
        Task<IEnumerable<MedicalDevice>> GetMedicalDevices(long userId);
        Task<bool> RemoveMedicalDevice(Finetuner.Models.MedicalDevice medDev, FinetunerUser user);
        Task<bool> StoreMedicalDevice(FinetunerUser finetunerUser, Finetuner.Models.MedicalDevice md);
        Task<IEnumerable<MedicalDevice>> UpdateMedicalDevices(IEnumerable<Finetuner.Models.MedicalDevice> medicalDevices);
        Task<bool> UpdateMedicalDevice(Finetuner.Models.MedicalDevice medicalDevice, string updatedPicture = "");
        Task<MedicalDeviceOwnerResponse> GetUserForMedicalDevice(Finetuner.Models.MedicalDevice medDev);
        /// <summary>
        /// This overload also passes the processor's patient ID, implant serial number and implant
        /// type.
        /// </summary>
        Task<MedicalDeviceOwnerResponse> GetUserForMedicalDevice(Finetuner.Models.MedicalDevice medicalDevice, System.Guid processorPatientId, string processorImplantSerialNumber, ImplantType processorImplantType);
        Task<bool> Delete(long userId);
        Task<bool> CreateManagedUser(FinetunerUser manager, FinetunerUser managed);
        Task<IEnumerable<ManagedUser>> GetManagedUsers(long userId);
        Task<bool> RemoveManagedUser(long managerId, long managedId);
        Task<bool> SendRequestToManageToAllGuardians(FinetunerUser manager, FinetunerUser toBeManaged);
        Task<bool> UpdateUserPermissions(long requesterId, long responderId, long managedUserId, IEnumerable<PermissionStatus> permissions);
        Task<bool> DidAlreadySendPermissionRequest(long loggedInUserId, long managedUserId, long requesterId);
        Task<string> GetHardwareKey(MedicalDeviceType medicalDeviceType, string deviceId);
        Task<DeviceEncryptionKeySet> GetDeviceEncryptionKeySet();
        Task<ProcessorPatientInformation> GetProcessorPatientInformation(byte[] patientBinaryData);
        Task<List<Notification>> GetNotificationsForUser(long userId);
        /// <summary>
        /// Takes a request as a function and returns a pair of its object result and an
        /// InformationItem.
        /// </summary>
        Task<System.Tuple<object, InformationItem>> TryAndHandleRemoteRequest(System.Func<Task<object>> request);
        Task<bool> RejectPermissionRequestAsync(long userId, long linkedUserId, long requesterId);
        Task<byte[]> GetUserManual(string language, string appVersion, string region = "");
        Task<IEnumerable<Policy>> GetPolicyStates(long userId);
        /// <summary>
        /// The two resource overloads differ only in whether a set of resource IDs narrows the
        /// request.
        /// </summary>
        Task<IEnumerable<BackendResource>> GetResources(IEnumerable<long> resourceIds, string languageCode, string region, bool includeContent);
        Task<IEnumerable<BackendResource>> GetResources(string languageCode, string region, bool includeContent);
        Task<RemoteControlWidgetOrderStored> GetRemoteControlWidgetOrder(long userId);
        Task UpdateRemoteControlWidgetOrder(long userId, RemoteControlWidgetOrderStored remoteControlWidgetOrderStored);
        Task<IEnumerable<DataLoggingGoal>> GetActiveGoals(long userId);
        /// <summary>
        /// Takes count before offset, the reverse of the goal backend repository's history method,
        /// so arguments passed by position must be swapped between the two.
        /// </summary>
        Task<IEnumerable<DataLoggingGoal>> GetAllGoalsHistory(long userId, bool? isAchieved, DateTime? fromdate, DateTime? toDate, int count, int offset);
        Task<DataLoggingGoal> SetGoal(DataLoggingGoal createdGoal);
        Task<bool> UpdateAchievements(IEnumerable<DataLoggingGoal> goalsToUpdate);
        Task<bool> DeactivateGoals(IEnumerable<long> goalIds);
        /// <summary>
        /// Each tuple carries a goal ID, its initial value and the device time.
        /// </summary>
        Task<bool> UpdateInitialValues(List<(long id, int initital, DateTime deviceTime)> updatedValues);
    }
}
