/*
 * Checks that an automatic scene mode and four optional ASM feature settings form a consistent
 * combination. It throws ArgumentException on the first rule broken and returns silently
 * otherwise.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Utility.Common;
using System;

namespace Dradedor.Core.Fitting.Constraints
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
            // With scene classification disabled, the features are set by hand, so all four must
            // be given; for example, Disabled with a null wind mode throws.
            if (automaticSceneMode == AutomaticSceneMode.Disabled)
            {
                if (!beamForming.HasValue ||
                    !noiseReductionMode.HasValue ||
                    !transientReductionMode.HasValue ||
                    !windNoiseReductionMode.HasValue)
                {
                    throw new ArgumentException(
                        $"All other ASM features have to be specified when automatic scene classification is disabled.");
                }

                // Reading Value here relies on the presence check above having passed; noise
                // reduction Disabled together with any transient reduction other than Disabled is
                // rejected.
                if (noiseReductionMode.Value == NoiseReductionMode.Disabled &&
                    transientReductionMode.Value != TransientReductionMode.Disabled)
                {
                    throw new ArgumentException(
                        $"Transient reduction is not possible without noise reduction in the ASM configuration.");
                }
                return;
            }

            // Any mode other than Disabled leaves the features unset, so supplying even one of
            // them throws.
            if (beamForming.HasValue ||
                noiseReductionMode.HasValue ||
                transientReductionMode.HasValue ||
                windNoiseReductionMode.HasValue)
            {
                throw new ArgumentException(
                    $"Automatic scene classification must be disabled when the other ASM features are specified.");
            }
        }
    }
}
