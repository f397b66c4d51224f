using System;
using System.Diagnostics.CodeAnalysis;
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions.Constraints;

namespace Dradedor.Legacy.Core.Fitting.Contracts.Configurations
{
    /// <summary>
    /// Represents a configuration for the remote control.
    /// </summary>
    public class RemoteControlConfiguration
    {
        /// <summary>
        /// Creates a remote control configuration for the product.
        /// </summary>
        /// <param name="hardwareDescription">The hardware description.</param>
        /// <param name="type">The type of the remote control.</param>
        /// <param name="isDefaultsCommandEnabled"><value>True</value> to use the defaults command for the remote control.</param>
        /// <param name="isVolumeCommandEnabled"><value>True</value> to use the volume command for the remote control.</param>
        /// <param name="isSensitivityCommandEnabled"><value>True</value> to use the sensitivity command for the remote control.</param>
        /// <param name="isMicrophoneCommandEnabled"><value>True</value> to use the microphone command for the remote control.</param>
        /// <param name="isTelecoilCommandEnabled"><value>True</value> to use the telecoil command for the remote control.</param>
        /// <param name="isMicrophoneTelecoilMixCommandEnabled"><value>True</value> to use the microphone telecoil mix command for the remote control.</param>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1026:DefaultParametersShouldNotBeUsed",
            Justification = "Parameterless static factory method is needed in Fast Fitting.")]
        public static RemoteControlConfiguration CreateForOpus4(
            HardwareDescription hardwareDescription,
            RemoteControlType type,
            bool isDefaultsCommandEnabled,
            bool isVolumeCommandEnabled = true,
            bool isSensitivityCommandEnabled = true,
            bool isMicrophoneCommandEnabled = true,
            bool isTelecoilCommandEnabled = true,
            bool isMicrophoneTelecoilMixCommandEnabled = true)
        {
            // Opus 4 passes every command flag through as given; all but the defaults command are
            // on unless the caller turns them off.
            return new RemoteControlConfiguration(
                        hardwareDescription,
                        type,
                        isDefaultsCommandEnabled,
                        isVolumeCommandEnabled,
                        isSensitivityCommandEnabled,
                        isMicrophoneCommandEnabled,
                        isTelecoilCommandEnabled,
                        isMicrophoneTelecoilMixCommandEnabled);
        }

        /// <summary>
        /// Creates a remote control configuration for the product.
        /// </summary>
        /// <param name="hardwareDescription">The hardware description.</param>
        /// <param name="type">The type of the remote control.</param>
        /// <param name="isDefaultsCommandEnabled"><value>True</value> to use the defaults command for the remote control.</param>
        /// <param name="isVolumeCommandEnabled"><value>True</value> to use the volume command for the remote control.</param>
        /// <param name="isSensitivityCommandEnabled"><value>True</value> to use the sensitivity command for the remote control.</param>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1026:DefaultParametersShouldNotBeUsed",
            Justification = "Parameterless static factory method is needed in Fast Fitting.")]
        public static RemoteControlConfiguration CreateForButton3(
            HardwareDescription hardwareDescription,
            RemoteControlType type,
            bool isDefaultsCommandEnabled,
            bool isVolumeCommandEnabled = true,
            bool isSensitivityCommandEnabled = true)
        {
            // Button3 has no microphone, telecoil or mix commands here, so those three flags are
            // always stored as false whatever the caller wants.
            return new RemoteControlConfiguration(
                        hardwareDescription,
                        type,
                        isDefaultsCommandEnabled,
                        isVolumeCommandEnabled,
                        isSensitivityCommandEnabled,
                        false,
                        false,
                        false);
        }
        
        /// <summary>
        /// Both factories end here, so the remote control type is checked against the processor for
        /// every product before any property is set.
        /// </summary>
        private RemoteControlConfiguration(
            HardwareDescription hardwareDescription,
            RemoteControlType type,
            bool isDefaultsCommandEnabled,
            bool isVolumeCommandEnabled,
            bool isSensitivityCommandEnabled,
            bool isMicrophoneCommandEnabled,
            bool isTelecoilCommandEnabled,
            bool isMicrophoneTelecoilMixCommandEnabled)
        {
            // This runs before any assignment, so an unsupported type for the processor throws and
            // no half-built configuration exists; a null hardware description fails here too.
            ProcessorConstraints.ValidateRemoteControlType(hardwareDescription.Processor, type);

            // The hardware description is kept internal so the parent configuration can compare it
            // with its programs and data logging and reject a mismatch.
            HardwareDescription = hardwareDescription;
            Type = type;
            IsDefaultsCommandEnabled = isDefaultsCommandEnabled;
            IsVolumeCommandEnabled = isVolumeCommandEnabled;
            IsSensitivityCommandEnabled = isSensitivityCommandEnabled;
            IsMicrophoneCommandEnabled = isMicrophoneCommandEnabled;
            IsTelecoilCommandEnabled = isTelecoilCommandEnabled;
            IsMicrophoneTelecoilMixCommandEnabled = isMicrophoneTelecoilMixCommandEnabled;
        }

        /// <summary>
        /// Gets the hardware description.
        /// </summary>
        internal HardwareDescription HardwareDescription { get; }

        /// <summary>
        /// Gets the type of the remote control.
        /// </summary>
        public RemoteControlType Type { get; }

        /// <summary>
        /// Gets a value indicating whether the defaults command is enabled for the remote control.
        /// </summary>
        public bool IsDefaultsCommandEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether the volume command is enabled for the remote control.
        /// </summary>
        public bool IsVolumeCommandEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether the sensitivity command is enabled for the remote control.
        /// </summary>
        public bool IsSensitivityCommandEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether the microphone command is enabled for the remote control.
        /// </summary>
        public bool IsMicrophoneCommandEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether the telecoil command is enabled for the remote control.
        /// </summary>
        public bool IsTelecoilCommandEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether the microphone telecoil mix command is enabled for the remote control.
        /// </summary>
        public bool IsMicrophoneTelecoilMixCommandEnabled { get; }
    }
}
