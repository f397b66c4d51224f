using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Constraints;
using Dradedor.Core.Fitting.HardwareDescriptions;
using Dradedor.Core.Utility.Common;

// ReSharper disable UseObjectOrCollectionInitializer

namespace Dradedor.Core.Fitting.Contracts.Configurations.Programs {
  /// <summary>
  /// Represents configuration options of the Automatic Scene Manager.
  /// </summary>
  public class AsmConfiguration {
    /// <summary>
    /// Creates a new <see cref="AsmConfiguration"/> instance for usage on the fitting software.
    /// </summary>
    public static AsmConfiguration CreateForFitting(HardwareDescription hardwareDescription, double fittingMapCompressionRatio)
      => new AsmConfiguration(hardwareDescription, fittingMapCompressionRatio, 0.75, AutomaticSceneMode.Off,
        new BeamForming(BeamFormingMode.Adaptive, BeamFormingAdaptiveThresholdLevel.Low), CommonTypes.NoiseReductionMode.Comfort, CommonTypes.TransientReductionMode.Comfort, CommonTypes.WindNoiseReductionMode.Auto);

    /// <summary>
    /// Creates a new <see cref="AsmConfiguration"/> instance.
    /// </summary>
    public AsmConfiguration(HardwareDescription hardwareDescription, double compressionRatio, double defaultSensitivity, AutomaticSceneMode automaticSceneMode, Optional<BeamForming> beamForming,
      NoiseReductionMode? noiseReductionMode, TransientReductionMode? transientReductionMode, WindNoiseReductionMode? windNoiseReductionMode) {
      // The ratio is checked against what the processor supports before the mode combination is
      // checked. DefaultSensitivity is not validated here.
      ProcessorConstraints.ValidateCompressionRatio(hardwareDescription.Processor, compressionRatio);
      // A null mode or empty beam forming must be allowed by this check for the given scene mode.
      AsmConfigurationConstraints.ValidateParameters(automaticSceneMode, beamForming, noiseReductionMode, transientReductionMode, windNoiseReductionMode);

      HardwareDescription = hardwareDescription;
      CompressionRatio = compressionRatio;
      // Used in the program's compensation gain: the AGC input level is 67 − 19 × this value, so
      // 0.75 gives 52.75.
      DefaultSensitivity = defaultSensitivity;
      AutomaticSceneMode = automaticSceneMode;
      BeamForming = beamForming;
      NoiseReductionMode = noiseReductionMode;
      TransientReductionMode = transientReductionMode;
      WindNoiseReductionMode = windNoiseReductionMode;
    }

    /// <summary>
    /// Gets the hardware related to this program.
    /// </summary>
    internal HardwareDescription HardwareDescription { get; }

    /// <summary>
    /// Gets the compression ratio of the (A)GC-I.
    /// </summary>
    public double CompressionRatio { get; }

    /// <summary>
    /// Gets the default sensitivity for program adjustment. Unit [1].
    /// </summary>
    public double DefaultSensitivity { get; }

    /// <summary>
    /// Gets the configured automatic scene mode.
    /// </summary>
    public AutomaticSceneMode AutomaticSceneMode { get; }

    /// <summary>
    /// Gets the configured beam forming settings.
    /// </summary>
    public Optional<BeamForming> BeamForming { get; }

    /// <summary>
    /// Gets the configured noise reduction mode.
    /// </summary>
    public NoiseReductionMode? NoiseReductionMode { get; }

    /// <summary>
    /// Gets the configured transient reduction mode.
    /// </summary>
    public TransientReductionMode? TransientReductionMode { get; }

    /// <summary>
    /// Gets the configured wind noise reduction mode.
    /// </summary>
    public WindNoiseReductionMode? WindNoiseReductionMode { get; }
  }
}
