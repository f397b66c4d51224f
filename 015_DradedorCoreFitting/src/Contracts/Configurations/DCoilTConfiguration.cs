using Dradedor.Core.Fitting.Constraints;

// ReSharper disable UseObjectOrCollectionInitializer

namespace Dradedor.Core.Fitting.Contracts.Configurations {
  /// <summary>
  /// Defines the configuration of a D-Coil-T.
  /// </summary>
  public class DCoilTConfiguration {
    /// <summary>
    /// Creates a new <see cref="DCoilTConfiguration"/> instance.
    /// </summary>
    public DCoilTConfiguration(bool isPowerOffEnabled, bool isLinkLedEnabled, bool isStatusLedEnabled) {
      // Only the two LED flags are checked; the power-off flag takes part in no check.
      DCoilTConfigurationConstraints.ValidateParameters(isLinkLedEnabled, isStatusLedEnabled);

      IsPowerOffEnabled = isPowerOffEnabled;
      IsLinkLedEnabled = isLinkLedEnabled;
      IsStatusLedEnabled = isStatusLedEnabled;
    }

    /// <summary>
    /// Each flag is stored exactly as passed in, after the LED check.
    /// </summary>
    public bool IsPowerOffEnabled { get; }
    public bool IsLinkLedEnabled { get; }
    public bool IsStatusLedEnabled { get; }
  }
}
