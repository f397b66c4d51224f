using Dradedor.Core.Fitting.Constraints;
using Dradedor.Core.Fitting.HardwareDescriptions;

namespace Dradedor.Core.Fitting.Contracts.Configurations {
  /// <summary>
  /// Represents data logging configuration.
  /// </summary>
  public class DataLoggingConfiguration {
    /// <summary>
    /// Creates a new <see cref="DataLoggingConfiguration"/> instance for usage on the fitting software.
    /// </summary>
    public static DataLoggingConfiguration CreateForFitting(HardwareDescription hardwareDescription)
      => new DataLoggingConfiguration(hardwareDescription, false, false);

    /// <summary>
    /// The enable flags are checked against each other first, then against the coil.
    /// </summary>
    public DataLoggingConfiguration(HardwareDescription hardwareDescription, bool isEnabledForProcessor, bool isEnabledForCoil) {
      DataLoggingConfigurationConstraints.ValidateParameters(isEnabledForProcessor, isEnabledForCoil);

      // Since only internal stuff is validated here, we don't use the constraint ValidateHardwareDescriptions.
      ProcessorCoilConstraints.ValidateDataLoggingForCoil(hardwareDescription.ProcessorCoil, isEnabledForCoil);

      HardwareDescription = hardwareDescription;
      IsEnabledForProcessor = isEnabledForProcessor;
      IsEnabledForCoil = isEnabledForCoil;
    }

    /// <summary>
    /// Internal, so the configuration-level validation can compare it with the configuration's
    /// hardware.
    /// </summary>
    internal HardwareDescription HardwareDescription { get; }
    public bool IsEnabledForProcessor { get; }
    public bool IsEnabledForCoil { get; }
  }
}
