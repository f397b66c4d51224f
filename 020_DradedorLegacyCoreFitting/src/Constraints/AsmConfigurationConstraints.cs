/*
 * Checks that an automatic scene mode and the four other scene features are given together
 * consistently, throwing ArgumentException at the first broken rule. When the mode is Off, all
 * four features must have values, and transient reduction other than Off also needs noise
 * reduction that is not Off. For any other mode, all four must be absent. The AsmConfiguration
 * constructor runs this check after it validates the compression ratio.
 */
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Utility.Common;
using System;

namespace Dradedor.Legacy.Core.Fitting.Constraints
{
    internal static class AsmConfigurationConstraints
    {
        public static void ValidateParameters(
            AutomaticSceneMode automaticSceneMode,
            Optional<BeamForming> beamForming,
            NoiseReductionMode? noiseReductionMode,
            TransientReductionMode? transientReductionMode,
            WindNoiseReductionMode? windNoiseReductionMode)
        {
            if (automaticSceneMode == AutomaticSceneMode.Off)
            {
                if (!beamForming.HasValue ||
                    !noiseReductionMode.HasValue ||
                    !transientReductionMode.HasValue ||
                    !windNoiseReductionMode.HasValue)
                {
                    throw new ArgumentException(
                        "All other ASM features have to be specified when automatic scene classification is disabled.");
                }

                // Both .Value reads are reached only after the check above has made sure every
                // feature is present. For example, noise reduction Off with transient reduction
                // Off passes.
                if (noiseReductionMode.Value == NoiseReductionMode.Off &&
                    transientReductionMode.Value != TransientReductionMode.Off)
                {
                    throw new ArgumentException(
                        "Transient reduction is not possible without noise reduction in the ASM configuration.");
                }
            }
            else
            {
                if (beamForming.HasValue ||
                    noiseReductionMode.HasValue ||
                    transientReductionMode.HasValue ||
                    windNoiseReductionMode.HasValue)
                {
                    throw new ArgumentException(
                        "Automatic scene classification must be disabled when the other ASM features are specified.");
                }
            }
        }
    }
}
