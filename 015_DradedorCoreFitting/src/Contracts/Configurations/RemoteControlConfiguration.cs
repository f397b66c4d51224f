/*
 * Holds which remote control type a configuration uses and which commands it may send. Both
 * factories call one private constructor. That constructor checks only the remote control type
 * against the processor, then stores the values; the command flags are stored without checks. The
 * Button 3 factory has no parameters for the microphone, telecoil and microphone/telecoil mix
 * commands and always sets them to false.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Constraints;
using Dradedor.Core.Fitting.HardwareDescriptions;

namespace Dradedor.Core.Fitting.Contracts.Configurations {
  /// <summary>
  /// Represents remote control configuration.
  /// </summary>
  public class RemoteControlConfiguration {
    /// <summary>
    /// Creates a new <see cref="RemoteControlConfiguration"/> instance.
    /// </summary>
    public static RemoteControlConfiguration CreateForOpus4(HardwareDescription hardwareDescription, RemoteControlType type, bool isDefaultsCommandEnabled,
      bool isVolumeCommandEnabled, bool isSensitivityCommandEnabled, bool isMicrophoneCommandEnabled, bool isTelecoilCommandEnabled, bool isMicrophoneTelecoilMixCommandEnabled)
      => new RemoteControlConfiguration(hardwareDescription, type, isDefaultsCommandEnabled, isVolumeCommandEnabled, isSensitivityCommandEnabled,
        isMicrophoneCommandEnabled, isTelecoilCommandEnabled, isMicrophoneTelecoilMixCommandEnabled);

    /// <summary>
    /// Creates a new <see cref="RemoteControlConfiguration"/> instance.
    /// </summary>
    public static RemoteControlConfiguration CreateForButton3(HardwareDescription hardwareDescription, RemoteControlType type, bool isDefaultsCommandEnabled,
      bool isVolumeCommandEnabled, bool isSensitivityCommandEnabled)
      => new RemoteControlConfiguration(hardwareDescription, type, isDefaultsCommandEnabled, isVolumeCommandEnabled, isSensitivityCommandEnabled, false, false, false);

    /// <summary>
    /// Private, so every instance comes from CreateForOpus4 or CreateForButton3.
    /// </summary>
    private RemoteControlConfiguration(HardwareDescription hardwareDescription, RemoteControlType type, bool isDefaultsCommandEnabled, bool isVolumeCommandEnabled, bool isSensitivityCommandEnabled,
      bool isMicrophoneCommandEnabled, bool isTelecoilCommandEnabled, bool isMicrophoneTelecoilMixCommandEnabled) {
      // Only the pairing of processor and remote control type is checked here. None of the boolean
      // command flags take part in this check.
      ProcessorConstraints.ValidateRemoteControlType(hardwareDescription.Processor, type);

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
    /// Internal, so code in this assembly can read the hardware description but it is not part of
    /// the public contract.
    /// </summary>
    internal HardwareDescription HardwareDescription { get; }
    public RemoteControlType Type { get; }
    public bool IsDefaultsCommandEnabled { get; }
    public bool IsVolumeCommandEnabled { get; }
    public bool IsSensitivityCommandEnabled { get; }
    /// <summary>
    /// This flag and the two below are false on every instance made by CreateForButton3.
    /// </summary>
    public bool IsMicrophoneCommandEnabled { get; }
    public bool IsTelecoilCommandEnabled { get; }
    public bool IsMicrophoneTelecoilMixCommandEnabled { get; }
  }
}
