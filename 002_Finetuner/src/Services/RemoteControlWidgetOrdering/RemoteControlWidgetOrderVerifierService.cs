/*
 * Works out which remote control widgets the logged-in user and the users they manage may see, and
 * adjusts a stored widget order to match. For each user, a widget type is available when that
 * user's permission entry grants the matching code and the user's device settings allow it; the
 * types from all users are pooled in one set. The stored order keeps its existing sequence, gains
 * newly available types at the end, and loses types that are no longer available.
 */
using System.Collections.Generic;
using System.Linq;
using Finetuner.Configuration.CommunicationInterface;
using Finetuner.Configuration.RemoteControlWidgetOrdering;
using Welsarex.Core;
using Finetuner.Models;
using Finetuner.Extensions;
using Finetuner.Services.UserService;
using Welsarex.Asgard.Backend.Models.Common;

namespace Finetuner.Services.RemoteControlWidgetOrdering
{
    public class RemoteControlWidgetOrderVerifierService : Service, IRemoteControlWidgetOrderVerifierService
    {
        private readonly IUserManagementService userManagementService;

        public RemoteControlWidgetOrderVerifierService(IUserManagementService userManagementService)
        {
            this.userManagementService = userManagementService;
        }

        public RemoteControlWidgetOrder Verify(RemoteControlWidgetOrder remoteControlWidgetOrder)
        {
            var user = userManagementService.GetLoggedInUser();

            return CreateVerifiedRemoteControlOrderIfNeeded(user, remoteControlWidgetOrder);
        }

        /// <summary>
        /// The logged-in user and every managed user must each have an entry in the logged-in
        /// user's Permissions with a matching UserId, or First throws InvalidOperationException.
        /// Because the results go into a HashSet, a widget granted for several users appears once.
        /// </summary>
        private IEnumerable<RemoteControlWidgetType> GetUserAvailableWidgets(FinetunerUser user)
        {
            var availableWidgets = new HashSet<RemoteControlWidgetType>();

            var permission = user.Permissions.First(x => x.UserId == user.Id);

            AddAvailableWidgets(permission, availableWidgets, user);

            foreach (var managedUser in user.ManagedUsers)
            {
                permission = user.Permissions.First(x => x.UserId == managedUser.Id);

                AddAvailableWidgets(permission, availableWidgets, managedUser);
            }

            return availableWidgets;
        }

        private void AddAvailableWidgets(Permission permission, HashSet<RemoteControlWidgetType> widgets, FinetunerUser user)
        {
            // Users with a null or empty device list contribute no widgets. Without this return,
            // the All check in ShouldShowWidget would be true for an empty list and would grant
            // widgets.
            if (user.MedicalDevices == null || user.MedicalDevices.IsEmpty())
            {
                return;
            }

            var isVolumeWidgetDisplayed = ShouldShowWidget(permission, PermissionCode.Mobile_Hearing_Aid_Volume, user, x => x.IsVolumeEnabled);
            if (isVolumeWidgetDisplayed)
            {
                widgets.Add(RemoteControlWidgetType.Volume);
            }

            var isSensitivityWidgetDisplayed = ShouldShowWidget(permission, PermissionCode.Mobile_Hearing_Aid_Sensitivity, user, x => x.IsSensitivityEnabled);
            if (isSensitivityWidgetDisplayed)
            {
                widgets.Add(RemoteControlWidgetType.Sensitivity);
            }

            if (ShouldShowRestoreToDefaultWidget(permission, user))
            {
                widgets.Add(RemoteControlWidgetType.SetToDefaults);
            }

            // Inputs needs IsActivatedMicrophoneEnabled, IsActivatedMTMixedEnabled or
            // IsActivatedTelecoilEnabled set in at least one device's settings.
            if (ShouldShowWidget(permission, PermissionCode.Mobile_Hearing_Aid_Inputs, user, x => x.IsActivatedMicrophoneEnabled || x.IsActivatedMTMixedEnabled || x.IsActivatedTelecoilEnabled))
            {
                widgets.Add(RemoteControlWidgetType.Inputs);
            }

            if (ShouldShowWidget(permission, PermissionCode.Mobile_Hearing_Aid_Program_Selection, user, x => x.AreAtLeastTwoProgramsEnabled()))
            {
                widgets.Add(RemoteControlWidgetType.Programs);
            }

            // Microphone monitor and audio streaming pass a predicate that accepts any settings,
            // so their check rests on the permission code alone.
            var isMicrophoneMonitorDisplayed = ShouldShowWidget(permission, PermissionCode.Mobile_Hearing_Aid_Microphone_Monitor, user, _ => true);
            if (isMicrophoneMonitorDisplayed)
            {
                widgets.Add(RemoteControlWidgetType.MicrophoneMonitor);
            }

            var isAudioStreamingDisplayed = ShouldShowWidget(permission, PermissionCode.Mobile_Hearing_Aid_Audio_Streaming, user, _ => true);

            // Audio streaming also needs at least one device whose CommunicationInterfaces flags
            // include the RemoteControl bit.
            var remoteControlIsAnySupportedDevice = user.MedicalDevices.Any(md => (md.CommunicationInterfaces & CommunicationInterface.RemoteControl) > 0);
            if (isAudioStreamingDisplayed && remoteControlIsAnySupportedDevice)
            {
                widgets.Add(RemoteControlWidgetType.AudioStreaming);
            }
        }

        /// <summary>
        /// True only when the permission grants the code and either every device has null settings
        /// or some non-null settings satisfy the predicate. For example, two devices, one with null
        /// settings and one whose IsVolumeEnabled is false, give false for Volume.
        /// </summary>
        private bool ShouldShowWidget(Permission permission, PermissionCode permissionCode, FinetunerUser user, System.Func<MedicalDeviceSettings, bool> checkMedicalDeviceSettings)
        {
            if (permission.PermissionCodes.Contains(permissionCode))
            {
                if (user.MedicalDevices.All(x => x.MedicalDeviceSettings == null))
                {
                    return true;
                }

                if (user.MedicalDevices.Select(x => x.MedicalDeviceSettings).Where(x => x != null).Any(t => checkMedicalDeviceSettings(t)))
                {
                    return true;
                }
            }

            return false;
        }

        private bool ShouldShowRestoreToDefaultWidget(Permission permission, FinetunerUser user)
        {
            // This flag is true when no non-null settings have IsDefaultEnabled set, including
            // when every device's settings are null, and the widget then stays hidden. Otherwise
            // the widget is shown when the permission grants either the volume code or the
            // sensitivity code.
            var validMedicalDeviceSettings = user.MedicalDevices.Select(x => x.MedicalDeviceSettings).Where(x => x != null);
            var isAnyMedicalDeviceDefault = validMedicalDeviceSettings.All(medicalDeviceSetting => !medicalDeviceSetting.IsDefaultEnabled);

            if (isAnyMedicalDeviceDefault)
            {
                return false;
            }

            return permission.PermissionCodes.Contains(PermissionCode.Mobile_Hearing_Aid_Volume) ||
                   permission.PermissionCodes.Contains(PermissionCode.Mobile_Hearing_Aid_Sensitivity);
        }

        /// <summary>
        /// Works on a copy of the widget list and returns the same instance when the available set
        /// and the current types match; otherwise it builds a new order. Example: current [Volume,
        /// Programs] with available {Volume, Inputs} gives [Volume, Inputs]: Inputs is appended
        /// with true as the constructor's second argument, and every entry of type Programs is
        /// removed.
        /// </summary>
        private RemoteControlWidgetOrder CreateVerifiedRemoteControlOrderIfNeeded(FinetunerUser user, RemoteControlWidgetOrder remoteControlWidgetOrder)
        {
            var currentWidgets = remoteControlWidgetOrder.Widgets.ToList();

            var availableWidgets = GetUserAvailableWidgets(user);

            var newWidgets = availableWidgets.Where(widget => currentWidgets.All(w => w.Type != widget)).ToArray();

            var deletedWidgets = currentWidgets.Where(widgets => availableWidgets.All(w => w != widgets.Type)).ToArray();

            if (newWidgets.IsEmpty() && deletedWidgets.IsEmpty())
            {
                return remoteControlWidgetOrder;
            }

            foreach (var newWidget in newWidgets)
            {
                currentWidgets.Add(new RemoteControlWidget(newWidget, true));
            }

            foreach (var deletedWidget in deletedWidgets)
            {
                currentWidgets.RemoveAll(s => s.Type == deletedWidget.Type);
            }

            return new RemoteControlWidgetOrder(currentWidgets);
        }
    }
}
