/*
 * Central store for persisted app state, split across two backends: a secure ILocalStorageService
 * for user, backend and device data, and a regular Plugin.Settings ISettings for the rest. Each
 * backend is swapped for a settable in-memory fallback when the platform reports it unsupported,
 * so on such devices those fallbacks must be assigned before any property is touched. Scalars are
 * stored directly, enums as integers and objects as JSON strings built with Json.NET, with an
 * empty string meaning unset. Per-user and per-processor entries use keys derived from ids, and
 * EmptyLocalStorage removes most entries together with feedback and goal data held by other
 * services.
 */
using Arendi.BleLibrary;
using Finetuner.Configuration.CommunicationInterface;
using Finetuner.Configuration.RemoteControl;
using Finetuner.Configuration.RemoteControlWidgetOrdering;
using Finetuner.Models;
using Finetuner.Services.Feedback.FeedbackLocalStorage;
using Finetuner.Services.LocalStorage;
using Finetuner.ViewModels;
using Finetuner.ViewModels.SettingsVM;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;
using Welsarex.Core;
using Welsarex.Core.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Finetuner.Repositories.GoalRepository.Contracts;
using Notification = Finetuner.ViewModels.SettingsVM.Notification;

namespace Finetuner.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Empty-string defaults for the JSON-backed properties make an unset entry deserialize to
        /// null, so callers of those getters must handle null rather than an empty collection.
        /// </summary>
        private static readonly string mainUserDefault = string.Empty;
        private static readonly string backendResourcesDefault = string.Empty;
        /// <summary>
        /// Converted to Int32 before storage and cast back on read.
        /// </summary>
        private static readonly UserState userStatusDefault = UserState.Undefined;
        private static readonly string policyStatesDefault = string.Empty;
        private static readonly string backendTokenDefault = string.Empty;
        private static readonly string emailDefault = string.Empty;
        private static readonly string publicSigningDefault = string.Empty;
        private static readonly bool demoModeDefault = false;
        private static readonly string devicesLocationDefault = string.Empty;
        private static readonly string processorDatalogsDefault = string.Empty;
        /// <summary>
        /// The only default that is true: location storage counts as allowed until a value has been
        /// saved.
        /// </summary>
        private static readonly bool canStoreUserLocationDefault = true;
        private static readonly string notificationsTokenDefault = string.Empty;
        private static readonly string notificationsDefault = string.Empty;
        private static readonly string remoteControlScreenSetupKeysDefault = string.Empty;
        private static readonly bool isLoggedInDefault = false;

        /// <summary>
        /// Held only in memory and written to neither store, so it returns to NotDefined each time
        /// the app process starts.
        /// </summary>
        public static CommunicationInterface SelectedCommunicationInterface { get; set; } = CommunicationInterface.NotDefined;

        /// <summary>
        /// The string values, not the constant names, identify entries on the device, so changing a
        /// value orphans data saved under the old one; for instance BackendResources lives under
        /// "externalLinks_key".
        /// </summary>
        public const string MainUserKey = "mainUser_key";
        public const string BackendResourcesKey = "externalLinks_key";
        public const string UserStatusKey = "userStatus_key";
        public const string PolicyStatesKey = "policyStates_key";
        public const string BackendTokenKey = "backendToken_key";
        public const string EmailKey = "email_key";
        public const string PublicSigningKeyKey = "publicSigning_key";
        public const string IsDemoModeKey = "demoMode_key";
        public const string DevicesLocationKey = "userLocation_key";
        public const string ProcessorDatalogsKey = "processorDatalogs_key";
        public const string CanStoreUserLocationKey = "canStoreUserLocation_key";
        public const string NotificationsTokenKey = "notificationsToken_key";
        public const string NotificationsKey = "notifications_key";
        public const string RemoteControlScreenSetupKeysKey = "remoteControlScreenSetupKeys_key";
        public const string IsLoggedInKey = "isLoggedIn_key";
        /// <summary>
        /// Unlike the other keys it has no _key suffix; its value sits in the secure store via
        /// SaveRemoteControlWidgetOrder.
        /// </summary>
        public const string RemoteControlWidgetOrderKey = "RemoteControlWidgetOrder";
        
        // The ISecureSettings property should be used for storing backend related
        // information like the backend token, email, public signing key etc.
        private static ILocalStorageService AppSecureSettings =>
            LocalStorageService.IsSecureStorageSupported ? LocalStorageService.CurrentSecure : CustomAppSecureSettings;

        // Mechanism to fallback to inmemory storage when the device is not supported by SecureLocalStorage
        public static ILocalStorageService CustomAppSecureSettings { get; set; }

        // The ISettings property should be used for all other information that needs to be stored.
        private static Plugin.Settings.Abstractions.ISettings AppSettings =>
            LocalStorageService.IsRegularStorageSupported ? LocalStorageService.Current : CustomAppSettings;

        // Mechanism to fallback to inmemory storage when the device is not supported by AppSettings
        public static Plugin.Settings.Abstractions.ISettings CustomAppSettings { get; set; }

        /// <summary>
        /// Kept in the regular store; SelectablePin reads it to report near-field search as
        /// supported without consulting a validator.
        /// </summary>
        public static bool IsDemoMode
        {
            get
            {
                return AppSettings.GetValueOrDefault(IsDemoModeKey, demoModeDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(IsDemoModeKey, value);
            }
        }

        /// <summary>
        /// Token, email, signing key and notification token all sit in the secure store and read
        /// back as an empty string when absent.
        /// </summary>
        public static string BackendToken
        {
            get
            {
                return AppSecureSettings.GetValueOrDefault(BackendTokenKey, backendTokenDefault);
            }
            set
            {
                AppSecureSettings.AddOrUpdateValue(BackendTokenKey, value);
            }
        }

        public static string Email
        {
            get
            {
                return AppSecureSettings.GetValueOrDefault(EmailKey, emailDefault);
            }
            set
            {
                AppSecureSettings.AddOrUpdateValue(EmailKey, value);
            }
        }

        public static string PublicSigningKey
        {
            get
            {
                return AppSecureSettings.GetValueOrDefault(PublicSigningKeyKey, publicSigningDefault);
            }
            set
            {
                AppSecureSettings.AddOrUpdateValue(PublicSigningKeyKey, value);
            }
        }

        public static string NotificationsToken
        {
            get
            {
                return AppSecureSettings.GetValueOrDefault(NotificationsTokenKey, notificationsTokenDefault);
            }
            set
            {
                AppSecureSettings.AddOrUpdateValue(NotificationsTokenKey, value);
            }
        }

        public static UserState UserStatus
        {
            get
            {
                // Stored as its integer value; the cast back does not check range, so an integer
                // with no matching UserState member comes back as an unnamed enum value.
                return (UserState)AppSecureSettings.GetValueOrDefault(UserStatusKey, Convert.ToInt32(userStatusDefault));
            }
            set
            {
                AppSecureSettings.AddOrUpdateValue(UserStatusKey, Convert.ToInt32(value));
            }
        }

        public static IEnumerable<Policy> PolicyStates
        {
            get
            {
                var value = AppSecureSettings.GetValueOrDefault(PolicyStatesKey, policyStatesDefault);
                // Returns null when nothing has been saved; assigning null stores the JSON text
                // null, which also reads back as null.
                return JsonConvert.DeserializeObject<IEnumerable<Policy>>(value);
            }
            set
            {
                AppSecureSettings.AddOrUpdateValue(PolicyStatesKey, JsonConvert.SerializeObject(value));
            }
        }

        public static FinetunerUser MainUser
        {
            get
            {
                // Only this getter checks for a missing secure store, returning null when secure
                // storage is unsupported and no fallback was assigned; the other secure accessors
                // dereference it directly.
                if (AppSecureSettings == null)
                {
                    return null;
                }

                var value = AppSecureSettings.GetValueOrDefault(MainUserKey, mainUserDefault);
                return JsonConvert.DeserializeObject<FinetunerUser>(value);
            }
            set
            {
                AppSecureSettings.AddOrUpdateValue(MainUserKey, JsonConvert.SerializeObject(value));
            }
        }

        public static List<BackendResource> BackendResources
        {
            get
            {
                // Lives in the regular store, unlike most of the JSON-backed values here.
                var value = AppSettings.GetValueOrDefault(BackendResourcesKey, backendResourcesDefault);
                return JsonConvert.DeserializeObject<List<BackendResource>>(value);
            }
            set
            {
                AppSettings.AddOrUpdateValue(BackendResourcesKey, JsonConvert.SerializeObject(value));
            }
        }

        public static IEnumerable<DeviceLocation> DevicesLocation
        {
            get
            {
                var value = AppSecureSettings.GetValueOrDefault(DevicesLocationKey, devicesLocationDefault);
                return JsonConvert.DeserializeObject<IEnumerable<DeviceLocation>>(value);
            }
            set
            {
                AppSecureSettings.AddOrUpdateValue(DevicesLocationKey, JsonConvert.SerializeObject(value));
            }
        }

        /// <summary>
        /// Registry of the per-user screen setup keys, which are built at run time and would
        /// otherwise not be findable when EmptyLocalStorage deletes them.
        /// </summary>
        private static IEnumerable<string> RemoteControlScreenSetupKeys
        {
            get
            {
                var value = AppSecureSettings.GetValueOrDefault(RemoteControlScreenSetupKeysKey, remoteControlScreenSetupKeysDefault);
                return JsonConvert.DeserializeObject<IEnumerable<string>>(value);
            }
            set
            {
                AppSecureSettings.AddOrUpdateValue(RemoteControlScreenSetupKeysKey, JsonConvert.SerializeObject(value));
            }
        }

        public static IEnumerable<ProcessorDatalog> ProcessorDatalogs
        {
            get
            {
                var value = AppSecureSettings.GetValueOrDefault(ProcessorDatalogsKey, processorDatalogsDefault);
                return JsonConvert.DeserializeObject<IEnumerable<ProcessorDatalog>>(value);
            }
            set
            {
                // Reference preservation is off, so the JSON carries no $id or $ref metadata and
                // shared objects are written out as separate copies; Json.NET encodes the
                // DatalogBlock byte array as base64 text.
                AppSecureSettings.AddOrUpdateValue(ProcessorDatalogsKey, JsonConvert.SerializeObject(value, new JsonSerializerSettings
                {
                    PreserveReferencesHandling = PreserveReferencesHandling.None
                }));
            }
        }

        public static bool CanStoreUserLocation
        {
            get
            {
                return AppSecureSettings.GetValueOrDefault(CanStoreUserLocationKey, canStoreUserLocationDefault);
            }
            set
            {
                AppSecureSettings.AddOrUpdateValue(CanStoreUserLocationKey, value);
            }
        }

        public static List<Notification> Notifications
        {
            get
            {
                var value = AppSettings.GetValueOrDefault(NotificationsKey, notificationsDefault);
                return JsonConvert.DeserializeObject<List<Notification>>(value);
            }
            set
            {
                AppSettings.AddOrUpdateValue(NotificationsKey, JsonConvert.SerializeObject(value));
            }
        }

        /// <summary>
        /// For userId 42 the key is RemoteControlScreenSetup42; it is added to the registry once,
        /// then the setup is written under it, overwriting any earlier one. Each read of
        /// RemoteControlScreenSetupKeys deserializes the stored list afresh, so the working copy
        /// lst must be written back to take effect.
        /// </summary>
        public static void SaveRemoteControlScreenSetup(long userId, RemoteControlScreenSetupStored remoteControlScreenSetupStored)
        {
            var key = $"RemoteControlScreenSetup{userId}";
            // First save: creates an empty registry so the following lines have a list to extend.
            if (RemoteControlScreenSetupKeys == null)
                RemoteControlScreenSetupKeys = new List<string>();
            var lst = RemoteControlScreenSetupKeys.ToList();
            // Skips the add when the key is already registered, so repeated saves for one user
            // keep a single entry.
            if(!RemoteControlScreenSetupKeys.Contains(key))
                lst.Add(key);
            RemoteControlScreenSetupKeys = lst.AsEnumerable();
            AppSecureSettings.AddOrUpdateValue(key, JsonConvert.SerializeObject(remoteControlScreenSetupStored));
        }

        public static RemoteControlScreenSetupStored GetRemoteControlScreenSetup(long userId)
        {
            var key = $"RemoteControlScreenSetup{userId}";
            // An empty string deserializes to null, meaning no setup was saved for that user.
            var value = AppSecureSettings.GetValueOrDefault(key, string.Empty);
            return JsonConvert.DeserializeObject<RemoteControlScreenSetupStored>(value);
        }

        public static void SaveCommunicationInterfaceSetup(long userId, CommunicationInterfaceSetup communicationInterfaceSetup)
        {
            var key = $"CommunicationInterfaceSetup{userId}";
            // Goes to the regular store and is not registered, so EmptyLocalStorage leaves it in
            // place.
            AppSettings.AddOrUpdateValue(key, JsonConvert.SerializeObject(communicationInterfaceSetup));
        }

        public static CommunicationInterfaceSetup GetCommunicationInterfaceSetup(long userId)
        {
            var key = $"CommunicationInterfaceSetup{userId}";
            var value = AppSettings.GetValueOrDefault(key, string.Empty);
            return JsonConvert.DeserializeObject<CommunicationInterfaceSetup>(value);
        }

        public static void SaveRemoteControlWidgetOrder(RemoteControlWidgetOrderStored remoteControlWidgetOrderStored)
        {
            AppSecureSettings.AddOrUpdateValue(RemoteControlWidgetOrderKey, JsonConvert.SerializeObject(remoteControlWidgetOrderStored));
        }

        public static RemoteControlWidgetOrderStored GetRemoteControlWidgetOrder()
        {
            var value = AppSecureSettings.GetValueOrDefault(RemoteControlWidgetOrderKey, string.Empty);
            return JsonConvert.DeserializeObject<RemoteControlWidgetOrderStored>(value);
        }

        public static void SaveBluetoothProcessor(int processorId, Uuid deviceUuid)
        {
            var key = $"BleProcessor{processorId}";
            // Saved as a JSON string of the lower-case UUID text under a key such as
            // BleProcessor3; these entries are also left by EmptyLocalStorage.
            AppSettings.AddOrUpdateValue(key, JsonConvert.SerializeObject(deviceUuid.ToStringLower()));
        }

        public static Uuid GetBluetoothProcessor(int processorId)
        {
            var key = $"BleProcessor{processorId}";
            var value = AppSettings.GetValueOrDefault(key, string.Empty);
            var uuid = JsonConvert.DeserializeObject<string>(value);
            // A missing entry yields null from Json.NET, so null is returned instead of
            // constructing a Uuid.
            return uuid == null ? null : new Uuid(uuid);
        }

        public static bool IsLoggedIn
        {
            get
            {
                return AppSettings.GetValueOrDefault(IsLoggedInKey, isLoggedInDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(IsLoggedInKey, value);
            }
        }

        /// <summary>
        /// Best-effort wipe: each key is deleted from the store it was written to, with failures
        /// swallowed per key and again around the whole body, so the method never throws.
        /// UserStatus, CanStoreUserLocation, NotificationsToken, communication interface setups and
        /// Bluetooth processor entries are not removed here.
        /// </summary>
        public static void EmptyLocalStorage(bool deletingOfRcSetupEnabled = false)
        {
            try
            {
                // Read before the registry key is deleted below; after that the stored list is
                // gone and the per-user setups could no longer be found.
                var rcSetupKeys = RemoteControlScreenSetupKeys;
                // Adapts the regular store's Remove to the Func<string, bool> shape
                // ExecuteAndLogException takes; it always reports true.
                Func<string, bool> removeRegularSetting = key => { AppSettings.Remove(key); return true; };

                ExecuteAndLogException(AppSecureSettings.DeleteKey, MainUserKey);
                ExecuteAndLogException(removeRegularSetting, IsDemoModeKey);
                ExecuteAndLogException(AppSecureSettings.DeleteKey, BackendTokenKey);
                ExecuteAndLogException(removeRegularSetting, NotificationsKey);
                ExecuteAndLogException(AppSecureSettings.DeleteKey, PolicyStatesKey);
                ExecuteAndLogException(AppSecureSettings.DeleteKey, PublicSigningKeyKey);
                ExecuteAndLogException(AppSecureSettings.DeleteKey, DevicesLocationKey);
                ExecuteAndLogException(AppSecureSettings.DeleteKey, EmailKey);
                ExecuteAndLogException(AppSecureSettings.DeleteKey, ProcessorDatalogsKey);
                ExecuteAndLogException(AppSecureSettings.DeleteKey, RemoteControlScreenSetupKeysKey);
                ExecuteAndLogException(AppSecureSettings.DeleteKey, RemoteControlWidgetOrderKey);

                // Feedback and goal data live in other services; if FindService returns null, the
                // null-conditional call skips clearing.
                var feedbackLocalStorageService = App.Services.FindService<IFeedbackLocalStorageService>();
                feedbackLocalStorageService?.ClearFeedback();

                var goalManagementLocalStorageRepository = App.Services.FindService<IGoalManagementLocalStorageRepository>();
                goalManagementLocalStorageRepository?.ClearGoals();

                // BackendResources is overwritten with JSON null rather than removed; the getter
                // reads that back as null.
                BackendResources = null;
                IsLoggedIn = false;

                // Per-user screen setups are removed only when the caller asks, using the registry
                // captured at the start.
                if (deletingOfRcSetupEnabled && rcSetupKeys != null)
                {
                    foreach (var rcSetupKey in rcSetupKeys)
                    {
                        ExecuteAndLogException(AppSecureSettings.DeleteKey, rcSetupKey);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs one deletion and discards both its return value and any exception, so a failing key
        /// does not stop the remaining ones; nothing is logged.
        /// </summary>
        private static void ExecuteAndLogException(Func<string, bool> function, string parameter)
        {
            try
            {
                function(parameter);
            }
            catch (Exception)
            {
                // Suppress exception
            }
        }
    }
}
