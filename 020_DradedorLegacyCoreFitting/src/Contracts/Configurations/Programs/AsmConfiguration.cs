using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Fitting.Constraints;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions.Constraints;
using Dradedor.Legacy.Core.Utility.Common;
using System.Diagnostics.CodeAnalysis;

namespace Dradedor.Legacy.Core.Fitting.Contracts.Configurations.Programs
{
    /// <summary>
    /// Represents an automatic scene mode (ASM) configuration.
    /// </summary>
    public class AsmConfiguration
    {
        /// <summary>
        /// Creates an ASM configuration for fitting.
        /// </summary>
        /// <param name="hardwareDescription">The hardware description.</param>
        /// <param name="fittingMapCompressionRatio">Compression ratio of the fitting map.</param>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1026:DefaultParametersShouldNotBeUsed",
            Justification = "Parameterless static factory method is needed in Fast Fitting.")]
#pragma warning disable CA1062
        public static AsmConfiguration CreateForFitting(HardwareDescription hardwareDescription, double fittingMapCompressionRatio)
        {
            // The fitting preset turns scene classification off, so the validator demands every
            // feature be set: adaptive beam forming with all three reductions off. Transient
            // reduction stays off, so the channel count check in the program cannot fail for it.
            return new AsmConfiguration(
                        hardwareDescription,
                        fittingMapCompressionRatio,
                        0.75,
                        AutomaticSceneMode.Off,
                        new BeamForming(BeamFormingMode.Adaptive, BeamFormingAdaptiveThresholdLevel.Low),
                        CommonTypes.NoiseReductionMode.Off,
                        CommonTypes.TransientReductionMode.Off,
                        CommonTypes.WindNoiseReductionMode.Off);
        }
#pragma warning restore CA1062
        /// <summary>
        /// Initializes a new instance of the <see cref="AsmConfiguration"/> class.
        /// </summary>
        /// <remarks>
        /// If <paramref name="automaticSceneMode"/> is set to <see cref="AutomaticSceneMode.Enabled"/>
        /// then <paramref name="beamForming"/>, <paramref name="noiseReductionMode"/>,
        /// <paramref name="transientReductionMode"/> and <paramref name="windNoiseReductionMode"/>
        /// cannot have values, vice versa.
        /// </remarks>
        /// <param name="hardwareDescription">The hardware description.</param>
        /// <param name="compressionRatio">Each dB input is mapped to xdB output.</param>
        /// <param name="defaultSensitivity">Sensitivity for the processor power on at our speech level 75dB.</param>
        /// <param name="automaticSceneMode">A value indicating whether automatic scene mode is on or off.</param>
        /// <param name="beamForming">Beam forming mode. Relative to the front.</param>
        /// <param name="noiseReductionMode">Noise reduction mode. Stops the electrodes stimulating when noise is detected.</param>
        /// <param name="transientReductionMode">Transient level reduction relative to the noise reduction mode.</param>
        /// <param name="windNoiseReductionMode">Wind noise reduction, reduces loop gain as the wind intensity increases.</param>
        public AsmConfiguration(
            HardwareDescription hardwareDescription,
            double compressionRatio,
            double defaultSensitivity,
            AutomaticSceneMode automaticSceneMode,
            Optional<BeamForming> beamForming,
            NoiseReductionMode? noiseReductionMode,
            TransientReductionMode? transientReductionMode,
            WindNoiseReductionMode? windNoiseReductionMode)
        {
            // The ratio is checked against the processor first, so a bad ratio is reported before
            // any scene mode conflict.
            ProcessorConstraints.ValidateCompressionRatio(hardwareDescription.Processor, compressionRatio);
            // Scene mode and the four features are exclusive: disabled needs all four set, enabled
            // needs all four empty. Transient reduction also needs noise reduction on.
            AsmConfigurationConstraints.ValidateParameters(
                automaticSceneMode,
                beamForming,
                noiseReductionMode,
                transientReductionMode,
                windNoiseReductionMode);

            HardwareDescription = hardwareDescription;
            CompressionRatio = compressionRatio;
            // The default sensitivity is stored without any range check.
            DefaultSensitivity = defaultSensitivity;
            AutomaticSceneMode = automaticSceneMode;
            BeamForming = beamForming;
            NoiseReductionMode = noiseReductionMode;
            TransientReductionMode = transientReductionMode;
            WindNoiseReductionMode = windNoiseReductionMode;
        }

        /// <summary>
        /// Gets the hardware description.
        /// </summary>
        internal HardwareDescription HardwareDescription { get; }

        /// <summary>
        /// Gets each dB input is mapped to xdB output.
        /// </summary>
        public double CompressionRatio { get; }

        /// <summary>
        /// Gets sensitivity for the processor power on at our speech level 75dB.
        /// </summary>
        public double DefaultSensitivity { get; }

        /// <summary>
        /// Gets a value indicating whether automatic scene mode is on or off.
        /// </summary>
        public AutomaticSceneMode AutomaticSceneMode { get; }

        /// <summary>
        /// Gets the beam forming mode.
        /// </summary>
        public Optional<BeamForming> BeamForming { get; }

        /// <summary>
        /// Gets the noise reduction mode.
        /// </summary>
        public NoiseReductionMode? NoiseReductionMode { get; }

        /// <summary>
        /// Gets a value indicating whether transient level reduction relative to the noise reduction mode .
        /// </summary>
        public TransientReductionMode? TransientReductionMode { get; }

        /// <summary>
        /// Gets a value indicating whether wind noise.
        /// </summary>
        public WindNoiseReductionMode? WindNoiseReductionMode { get; }
    }
}
