/*
 * Decides whether the remote control customization menu entry is shown. It is visible when the
 * logged-in user, or one of the users they manage, has at least one medical device and holds a
 * permission code that one of those devices supports. The extension methods on
 * MedicalDeviceSettings decide, code by code, which settings flags make a permission usable.
 * IsMenuEntryVisible first asks the user management service whether any user has a device at all,
 * then checks the logged-in user before each managed user, and stops at the first one that
 * qualifies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Finetuner.Extensions;
using Finetuner.Models;
using Finetuner.Services.UserService;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Core;

namespace Finetuner.Services.RemoteControlWidgetOrdering
{
    public static class MedicalDeviceSettingsExtensions
    {
        public static bool AreAtLeastTwoProgramsEnabled(this MedicalDeviceSettings medicalDeviceSettings)
        {
            // The four program flags are collected so they can be counted together.
            var areProgramsEnabled = new List<bool>()
                                     {
                                         medicalDeviceSettings.IsProgram1Enabled,
                                         medicalDeviceSettings.IsProgram2Enabled,
                                         medicalDeviceSettings.IsProgram3Enabled,
                                         medicalDeviceSettings.IsProgram4Enabled
                                     };
            // Needs two or more true flags: programs 1 and 3 enabled gives a count of 2 and
            // returns true, while program 2 alone gives 1 and returns false.
            return areProgramsEnabled.Count(b => b) > 1;
        }

        public static bool DoesSupportPermissionCode(this MedicalDeviceSettings medicalDeviceSettings, PermissionCode permissionCode)
        {
            // A code with no case here, or a case whose condition fails, falls through to the
            // final false.
            switch (permissionCode)
            {
                // Volume-sensitive mute is supported when at least one of the microphone, mixed or
                // telecoil inputs is activated.
                case PermissionCode.VolumeSensitiveMutePermissionCode:
                    if (medicalDeviceSettings.IsActivatedMicrophoneEnabled ||
                        medicalDeviceSettings.IsActivatedMTMixedEnabled ||
                        medicalDeviceSettings.IsActivatedTelecoilEnabled)
                    {
                        return true;
                    }

                    break;
                // Program permission counts only when at least two programs are enabled.
                case PermissionCode.ProgramPermissionCode:
                    if (AreAtLeastTwoProgramsEnabled(medicalDeviceSettings))
                    {
                        return true;
                    }

                    break;
                // IsDefaultEnabled alone is enough, even when IsSensitivityEnabled is false.
                case PermissionCode.SensitivityPermissionCode:
                    if (medicalDeviceSettings.IsSensitivityEnabled || medicalDeviceSettings.IsDefaultEnabled)
                    {
                        return true;
                    }

                    break;
                // As with sensitivity, IsDefaultEnabled alone also makes the volume permission
                // supported.
                case PermissionCode.VolumePermissionCode:
                    if (medicalDeviceSettings.IsVolumeEnabled || medicalDeviceSettings.IsDefaultEnabled)
                    {
                        return true;
                    }

                    break;
                // Both activated codes are supported whatever the settings flags say.
                case PermissionCode.ActivatedPermissionCode:
                case PermissionCode.ActivatedStatusPermissionCode:
                    return true;
            }

            return false;
        }
    }

    public class RemoteControlCustomizationVisibilityService : Service, IRemoteControlCustomizationVisibilityService
    {
        private readonly IUserManagementService userManagementService;

        private readonly IUserPermissionsService userPermissionsService;

        public RemoteControlCustomizationVisibilityService(
            IUserManagementService userManagementService,
            IUserPermissionsService userPermissionsService)
        {
            this.userManagementService = userManagementService;
            this.userPermissionsService = userPermissionsService;
        }

        public bool IsMenuEntryVisible()
        {
            // Returning early here means GetLoggedInUser is only called once some user is known to
            // have a device.
            if (!this.userManagementService.IsThereAUserWithMedicalDevice())
            {
                return false;
            }

            var loggedInUser = this.userManagementService.GetLoggedInUser();

            // The logged-in user is checked first, so managed users are only looked at when that
            // check fails.
            if (this.CanUserCustomizeCards(loggedInUser))
            {
                return true;
            }

            // Managed users are tried in order, and the first one that can customize ends the
            // loop.
            foreach (var managedUser in loggedInUser.ManagedUsers)
            {
                if (this.CanUserCustomizeCards(managedUser))
                {
                    return true;
                }
            }

            return false;
        }

        private bool CanUserCustomizeCards(FinetunerUser user)
        {
            // A null or empty device list rejects the user without calling the permissions
            // service.
            if (user.MedicalDevices == null || !user.MedicalDevices.Any())
            {
                return false;
            }

            // Any exception from the permission lookup or the device checks is caught, and the
            // user then counts as unable to customize.
            try
            {
                var userPermissions = this.userPermissionsService.GetPermissionsForUser(user.Id);
                // The user qualifies only if the codes list is non-null and at least one code is
                // supported by some device. Example: codes Volume and Program, with one device
                // that has one program enabled and volume and default disabled, give no true
                // value, so the result is false.
                if (userPermissions.PermissionCodes == null ||
                    userPermissions.PermissionCodes.Select(
                        permissionCode => this.CheckIfMedicalDevicesSupportPermissionCode(user.MedicalDevices, permissionCode))
                                   .Where(b => b).IsEmpty())
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        private bool CheckIfMedicalDevicesSupportPermissionCode(
            IEnumerable<MedicalDevice> medicalDevices,
            PermissionCode permissionCode)
        {
            // Devices are checked in order, and the first device that supports the code ends the
            // search.
            foreach (var medicalDevice in medicalDevices)
            {
                // A device with no settings counts as supporting every permission code.
                if (medicalDevice.MedicalDeviceSettings == null)
                {
                    return true;
                }

                if (medicalDevice.MedicalDeviceSettings.DoesSupportPermissionCode(permissionCode))
                {
                    return true;
                }
            }


            return false;
        }
    }
}
