/*
 * Validates a program's parts before the Program constructor stores them; the constructor calls
 * these three checks in the order shown. The ASM configuration, the indicators configuration and
 * the fitting map must each share the program's hardware description. Transient reduction needs
 * enough enabled channels in the fitting map. A direct audio input level of zero forbids a nonzero
 * booster gain. Every failure throws ArgumentException.
 */
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions;
using Dradedor.Legacy.Core.Utility.Common;
using System;
using System.Linq;

namespace Dradedor.Legacy.Core.Fitting.Constraints
{
    internal static class ProgramConstraints
    {
        /// <summary>
        /// This is an inclusive lower bound: a map with 8 enabled channels allows transient
        /// reduction, and one with 7 does not.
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
                    "Hardware descriptions for the program and the ASM configuration are different.");
            }

            if (!programHardwareDescription.Equals(indicatorsConfiguration.HardwareDescription))
            {
                throw new ArgumentException(
                    "Hardware descriptions for the program and the indicators configuration are different.");
            }

            if (!programHardwareDescription.Equals(fittingMap.HardwareDescription))
            {
                throw new ArgumentException(
                    "Hardware descriptions for the program and the fitting map are different.");
            }
        }

        public static void ValidateForTransientReduction(AsmConfiguration asmConfiguration, FittingMap fittingMap)
        {
            // Counts the channels whose electrode channel is enabled. The count is taken even when
            // transient reduction is unset or Off, and in that case it goes unused.
            int noOfActiveChannels = fittingMap.FittingChannels.Count(c => c.ElectrodeChannel.IsEnabled);

            if (asmConfiguration.TransientReductionMode.HasValue &&
                asmConfiguration.TransientReductionMode.Value != TransientReductionMode.Off &&
                noOfActiveChannels < minActiveChannelsForTransientReduction)
            {
                throw new ArgumentException(
                    $"Number of active channels ({noOfActiveChannels}) in the fitting map is not enough for the ASM configuration.");
            }
        }

        public static void ValidateDirectAudioInputParameters(
            double? directAudioInputLevel, int? directAudioInputGain)
        {
            var comparer = new FloatComparer(epsilon: Double.Epsilon);
            // The rule applies only when both values are present, and CreateForOpus4 passes null
            // for both, so Opus 4 programs skip it. For example, level 0 with gain 6 throws, while
            // level 0 with gain 0 or level 50 with gain 6 passes.
            if (directAudioInputLevel.HasValue && directAudioInputGain.HasValue)
            {
                if (comparer.Equal(directAudioInputLevel.Value, 0.0) &&
                    comparer.NotEqual(directAudioInputGain.Value, 0))
                {
                    throw new ArgumentException(
                        "Direct audio input booster cannot be used if direct audio input is not supported. " +
                        $"directAudioInputLevel: {directAudioInputLevel}, directAudioInputGain: {directAudioInputGain}");
                }
            }
        }
    }
}
