using Dradedor.Core.Fitting.Constraints;
using Dradedor.Core.Fitting.HardwareDescriptions;

namespace Dradedor.Core.Fitting.Contracts.Configurations.Programs {
  /// <summary>
  /// Represents visual and acoustic indicator configuration.
  /// </summary>
  public class IndicatorsConfiguration {
    /// <summary>
    /// Creates a new <see cref="IndicatorsConfiguration"/> instance for Opus 4.
    /// </summary>
    public static IndicatorsConfiguration CreateForOpus4(HardwareDescription hardwareDescription, bool isBatteryEmptyBlinkLedEnabled,
      bool isStatusLedEnabled, bool isWarningConfirmationLedEnabled, bool isWarningAlertEnabled, bool isConfirmationAlertEnabled, int loudnessLevelAlert)
      => new IndicatorsConfiguration(hardwareDescription, isBatteryEmptyBlinkLedEnabled, isStatusLedEnabled, isWarningConfirmationLedEnabled,
        isWarningAlertEnabled, isConfirmationAlertEnabled, loudnessLevelAlert);

    /// <summary>
    /// Creates a new <see cref="IndicatorsConfiguration"/> instance for Button 3.
    /// </summary>
    public static IndicatorsConfiguration CreateForButton3(HardwareDescription hardwareDescription, bool isBatteryEmptyBlinkLedEnabled,
      bool isWarningConfirmationLedEnabled, bool isWarningAlertEnabled, bool isConfirmationAlertEnabled, int loudnessLevelAlert)
      => new IndicatorsConfiguration(hardwareDescription, isBatteryEmptyBlinkLedEnabled, null, isWarningConfirmationLedEnabled, isWarningAlertEnabled, isConfirmationAlertEnabled,
        loudnessLevelAlert);

    /// <summary>
    /// Creates a new <see cref="IndicatorsConfiguration"/> instance.
    /// </summary>
    private IndicatorsConfiguration(HardwareDescription hardwareDescription, bool isBatteryEmptyBlinkLedEnabled,
      bool? isStatusLedEnabled, bool isWarningConfirmationLedEnabled, bool isWarningAlertEnabled, bool isConfirmationAlertEnabled, int loudnessLevelAlert) {
      // No validation runs here; the hardware match is checked later by the program constraints.
      HardwareDescription = hardwareDescription;
      IsBatteryEmptyBlinkLedEnabled = isBatteryEmptyBlinkLedEnabled;
      // Null for Button 3, because its factory passes no status LED setting. Opus 4 always has a
      // value.
      IsStatusLedEnabled = isStatusLedEnabled;
      IsWarningConfirmationLedEnabled = isWarningConfirmationLedEnabled;
      IsWarningAlertEnabled = isWarningAlertEnabled;
      IsConfirmationAlertEnabled = isConfirmationAlertEnabled;
      LoudnessLevelAlert = loudnessLevelAlert;
    }

    /// <summary>
    /// Gets the hardware related to this program.
    /// </summary>
    internal HardwareDescription HardwareDescription { get; }

    /// <summary>
    /// Gets whether the coil-internal LED should blink the status purple.
    /// </summary>
    public bool IsBatteryEmptyBlinkLedEnabled { get; }

    /// <summary>
    /// Gets whether the status LED is enabled.
    /// </summary>
    public bool? IsStatusLedEnabled { get; }

    /// <summary>
    /// Gets whether warning/confirmation indication via LED is enabled.
    /// </summary>
    public bool IsWarningConfirmationLedEnabled { get; }

    /// <summary>
    /// Gets whether warning (WaNo) indication via loudspeaker is enabled.
    /// </summary>
    public bool IsWarningAlertEnabled { get; }

    /// <summary>
    /// Gets whether ConNo (confirmation) indication via loudspeaker is enabled.
    /// </summary>
    public bool IsConfirmationAlertEnabled { get; }

    /// <summary>
    /// Gets the configured alert volume during loudness control. Unit [1].
    /// </summary>
    public int LoudnessLevelAlert { get; }
  }
}
