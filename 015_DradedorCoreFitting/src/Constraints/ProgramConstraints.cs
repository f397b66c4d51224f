/*
 * Validates the parts of a program: the ASM configuration, the indicators configuration and the
 * fitting map must share the program's hardware description. Transient reduction needs enough
 * fitting channels, and a direct audio input gain needs a nonzero input level. Each check throws
 * ArgumentException on the first violation.
 */
using System;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Fitting.HardwareDescriptions;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Fitting.Constraints
{
    internal static class ProgramConstraints
    {
        /// <summary>
        /// Fewest fitting channels allowed while transient reduction is active.
        /// </summary>
        private const int minActiveChannelsForTransientReduction = 8;

        public static void ValidateHardwareDescriptions(
            HardwareDescription programHardwareDescription,
            AsmConfiguration asmConfiguration,
            IndicatorsConfiguration indicatorsConfiguration,
            FittingMap fittingMap)
        {
            if (!programHardwareDescription.Equals(asmConfiguration.HardwareDescription))
            {
                throw new ArgumentException(
                    $"Hardware descriptions for the program and the ASM configuration are different.");
            }
            if (!programHardwareDescription.Equals(indicatorsConfiguration.HardwareDescription))
            {
                throw new ArgumentException(
                    $"Hardware descriptions for the program and the indicators configuration are different.");
            }
            if (!programHardwareDescription.Equals(fittingMap.HardwareDescription))
            {
                throw new ArgumentException(
                    $"Hardware descriptions for the program and the fitting map are different.");
            }
        }

        public static void ValidateForTransientReduction(AsmConfiguration asmConfiguration, FittingMap fittingMap)
        {
            // A null mode and Disabled both skip the channel check; for example, an active mode
            // with 7 fitting channels throws, and with 8 it passes. Only the FittingChannels list
            // is counted.
            if (asmConfiguration.TransientReductionMode != null &&
                asmConfiguration.TransientReductionMode != TransientReductionMode.Disabled &&
                fittingMap.FittingChannels.Count < minActiveChannelsForTransientReduction)
            {
                throw new ArgumentException(
                    $"Number of fitting channels ({fittingMap.FittingChannels.Count}) is not enough for transient reduction.");
            }
        }

        public static void ValidateDirectAudioInputParameters(double? directAudioInputLevel, int? directAudioInputGain)
        {
            // If either value is absent, no rule applies.
            if (directAudioInputLevel.HasValue &&
                directAudioInputGain.HasValue)
            {
                var comparer = new FloatComparer(tolerance: 1e-6);
                // A level equal to 0 within 1e-6 is treated as no direct audio input, so any
                // nonzero gain is rejected. Level 0 with gain 0 passes, as does level 0.5 with
                // gain 6. The int gain is widened to double for the comparison.
                if (comparer.Equal(directAudioInputLevel.Value, 0) && comparer.NotEqual(directAudioInputGain.Value, 0))
                {
                    throw new ArgumentException(
                        $"Direct audio input booster cannot be used if direct audio input is not supported. " +
                        $"directAudioInputLevel: {directAudioInputLevel}, directAudioInputGain: {directAudioInputGain}");
                }
            }
        }
    }
}
