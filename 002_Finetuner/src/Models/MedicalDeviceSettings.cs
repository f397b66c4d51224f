/*
 * Plain set of ten feature flags for a device, without change notification. MedicalDevice
 * deep-clones it, and two sets can be compared flag by flag.
 */
using Welsarex.Core;
using System;

namespace Finetuner.Models
{
    public class MedicalDeviceSettings : ICloneable<MedicalDeviceSettings>
    {
        public bool IsVolumeEnabled { get; set; }
        public bool IsSensitivityEnabled { get; set; }

        public bool IsProgram1Enabled { get; set; }
        public bool IsProgram2Enabled { get; set; }
        public bool IsProgram3Enabled { get; set; }
        public bool IsProgram4Enabled { get; set; }
        public bool IsDefaultEnabled { get; set; }

        public bool IsActivatedMicrophoneEnabled { get; set; }
        public bool IsActivatedTelecoilEnabled { get; set; }
        public bool IsActivatedMTMixedEnabled { get; set; }


        public MedicalDeviceSettings Clone(CloneType cloneType)
        {
            // All members are bools, so the memberwise copy is already fully independent of the
            // original, and cloneType makes no difference.
            return (MedicalDeviceSettings)MemberwiseClone();
        }

        public bool Equals(MedicalDeviceSettings medicalDeviceSettings)
        {
            // Compares all ten flags and nothing else. The argument must be non-null, since its
            // properties are read without a check. This overload does not override object.Equals.
            return IsVolumeEnabled == medicalDeviceSettings.IsVolumeEnabled &&
                   IsSensitivityEnabled == medicalDeviceSettings.IsSensitivityEnabled &&
                   IsProgram1Enabled == medicalDeviceSettings.IsProgram1Enabled &&
                   IsProgram2Enabled == medicalDeviceSettings.IsProgram2Enabled &&
                   IsProgram3Enabled == medicalDeviceSettings.IsProgram3Enabled &&
                   IsProgram4Enabled == medicalDeviceSettings.IsProgram4Enabled &&
                   IsDefaultEnabled == medicalDeviceSettings.IsDefaultEnabled &&
                   IsActivatedMicrophoneEnabled == medicalDeviceSettings.IsActivatedMicrophoneEnabled &&
                   IsActivatedTelecoilEnabled == medicalDeviceSettings.IsActivatedTelecoilEnabled &&
                   IsActivatedMTMixedEnabled == medicalDeviceSettings.IsActivatedMTMixedEnabled;
        }
    }
}
