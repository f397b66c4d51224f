using Dradedor.Legacy.Core.Fitting.Constraints;
using Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions.Constraints;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Dradedor.Legacy.Core.Fitting.Contracts.Configurations.Programs
{
    /// <summary>
    /// Represents a program.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Creates a program for the Opus 4 product.
        /// </summary>
        /// <param name="hardwareDescription">The hardware description.</param>
        /// <param name="asmConfiguration">The ASM configuration.</param>
        /// <param name="indicatorsConfiguration">The indicators configuration.</param>
        /// <param name="fittingMap">The fitting map.</param>
        /// <param name="telecoilGain">The gain of the telecoil input.</param>
        /// <param name="microphoneDampening">The level of microphone dampening to be applied.</param>
        public static Program CreateForOpus4(
            HardwareDescription hardwareDescription,
            AsmConfiguration asmConfiguration,
            IndicatorsConfiguration indicatorsConfiguration,
            FittingMap fittingMap,
            int telecoilGain,
            int microphoneDampening)
        {
            // Opus 4 programs use telecoil gain and microphone dampening; the three direct audio
            // input values are null, so the direct audio input check is skipped.
            return new Program(
                        hardwareDescription,
                        asmConfiguration,
                        indicatorsConfiguration,
                        fittingMap,
                        telecoilGain,
                        microphoneDampening,
                        null,
                        null,
                        null);
        }

        /// <summary>
        /// Creates a program for the Button3 product.
        /// </summary>
        /// <param name="hardwareDescription">The hardware description.</param>
        /// <param name="asmConfiguration">The ASM configuration.</param>
        /// <param name="indicatorsConfiguration">The indicators configuration.</param>
        /// <param name="fittingMap">The fitting map.</param>
        /// <param name="directAudioInputGain">The direct audio input boster gain.</param>
        /// <param name="microphoneLevel">The level of microphone input.</param>
        /// <param name="directAudioInputLevel">The level of the direct audio input.</param>
        public static Program CreateForButton3(
            HardwareDescription hardwareDescription,
            AsmConfiguration asmConfiguration,
            IndicatorsConfiguration indicatorsConfiguration,
            FittingMap fittingMap,
            int directAudioInputGain,
            double microphoneLevel,
            double directAudioInputLevel)
        {
            // Button3 programs leave telecoil gain and dampening null and set the direct audio
            // input values, which the direct audio input check compares.
            return new Program(hardwareDescription,
                        asmConfiguration,
                        indicatorsConfiguration,
                        fittingMap,
                        null,
                        null,
                        directAudioInputGain,
                        microphoneLevel,
                        directAudioInputLevel);
        }

        /// <summary>
        /// Creates a program.
        /// </summary>
        /// <param name="fittingMap">The fitting map.</param>
        /// <param name="indicatorsConfiguration">The indicators configuration.</param>
        /// <returns>The programm.</returns>
        /// <exception cref="ArgumentException"><paramref name="fittingMap"/> is associated to an unsupported processor.</exception>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1026:DefaultParametersShouldNotBeUsed",
            Justification = "Parameterless static factory method is needed in Fast Fitting.")]
        public static Program CreateForFitting(
            FittingMap fittingMap,
            IndicatorsConfiguration indicatorsConfiguration)
        {
            // The ASM preset is built from the map's own hardware description, so the hardware
            // check in the constructor always passes for it.
            AsmConfiguration asmConfig = AsmConfiguration.CreateForFitting(fittingMap.HardwareDescription, fittingMap.CompressionRatio);
            // Opus 4 gets telecoil gain 0 and dampening 6.
            if (fittingMap.HardwareDescription.Processor.IsOpus4)
            {
                return CreateForOpus4(
                            fittingMap.HardwareDescription,
                            asmConfig,
                            indicatorsConfiguration,
                            fittingMap,
                            0,
                            6);
            }

            // Button3 gets booster gain 0, microphone level 100 and direct audio input level 0; a
            // level of 0 with gain 0 passes the direct audio input check.
            if (fittingMap.HardwareDescription.Processor.IsButton3)
            {
                return CreateForButton3(
                            fittingMap.HardwareDescription,
                            asmConfig,
                            indicatorsConfiguration,
                            fittingMap,
                            0,
                            100,
                            0);
            }
                        
            // Any other processor throws here, after the ASM preset was already built and its
            // compression ratio checked.
            throw new ArgumentException($"Cannot create a program for the fitting map which is prepared for the processor '{fittingMap.HardwareDescription.Processor.Type}'.");
        }

        /// <summary>
        /// Every factory ends here, so the checks below run for every program whatever the product.
        /// </summary>
        private Program(
            HardwareDescription hardwareDescription,
            AsmConfiguration asmConfiguration,
            IndicatorsConfiguration indicatorsConfiguration,
            FittingMap fittingMap,
            int? telecoilGain,
            int? microphoneDampening,
            int? directAudioInputGain,
            double? microphoneLevel,
            double? directAudioInputLevel)
        {
            // The ASM configuration, indicators and fitting map must all describe the same
            // hardware as the program, or this throws.
            ProgramConstraints.ValidateHardwareDescriptions(
                hardwareDescription, asmConfiguration, indicatorsConfiguration, fittingMap);
            // Run after the hardware check, so the channel count comes from a map known to match
            // the program's hardware.
            ProgramConstraints.ValidateForTransientReduction(
                asmConfiguration, fittingMap);
            // Only runs in full when both values are set, which is true only for Button3 programs.
            ProgramConstraints.ValidateDirectAudioInputParameters(
                directAudioInputLevel, directAudioInputGain);

            HardwareDescription = hardwareDescription;
            AsmConfiguration = asmConfiguration;
            IndicatorsConfiguration = indicatorsConfiguration;
            FittingMap = fittingMap;
            TelecoilGain = telecoilGain;
            MicrophoneDampening = microphoneDampening;
            DirectAudioInputGain = directAudioInputGain;
            MicrophoneLevel = microphoneLevel;
            DirectAudioInputLevel = directAudioInputLevel;
        }

        /// <summary>
        /// Gets the hardware description.
        /// </summary>
        public HardwareDescription HardwareDescription { get; }

        /// <summary>
        /// Gets the ASM configuration.
        /// </summary>
        public AsmConfiguration AsmConfiguration { get; }

        /// <summary>
        /// Gets the indicators configuration.
        /// </summary>
        public IndicatorsConfiguration IndicatorsConfiguration { get; }

        /// <summary>
        /// Gets the fitting map.
        /// </summary>
        public FittingMap FittingMap { get; }

        /// <summary>
        /// Gets the gain of the telecoil input.
        /// </summary>
        public int? TelecoilGain { get; }

        /// <summary>
        /// Gets the level (0-10) of microphone dampening to be applied.
        /// </summary>
        /// <value>0 = no microphone dampening (full gain), 10 = maximum microphone dampening (zero gain).</value>
        public int? MicrophoneDampening { get; }

        /// <summary>
        /// Gets the gain of the direct audio input booster (0-98 dB).
        /// </summary>
        /// <value>0 - Off.</value>
        public int? DirectAudioInputGain { get; }

        /// <summary>
        /// Gets the level of the microphone input.
        /// </summary>
        /// <value>0 = no microphone input, 100 = maximum microphone input.</value>
        public double? MicrophoneLevel { get; }

        /// <summary>
        /// Gets the level of the direct audio input.
        /// </summary>
        /// <value>0 = no direct audio input, 100 = maximum direct audio input.</value>
        public double? DirectAudioInputLevel { get; }
    }
}
