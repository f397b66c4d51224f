/*
 * Sets the adaptive beamformer's step, shift and leakage on the system bank, then chooses the four
 * prefilter B coefficients according to the legacy flag.
 */
using Dradedor.Core.Hardware.Processors.Opus4.Metadata;
using Dradedor.Core.Hardware.Processors.Opus4.ParameterSets;

namespace Dradedor.Core.Hardware.Processors.Opus4.Modules
{
    internal class DspSystemBeamFormingModule
    {
        internal static void Assemble(DspSystemDefaultsMetadata systemDefaultsMetadata,
            DspSystemBankParameterSet bank)
        {
            var isLegacy = systemDefaultsMetadata.Opus3Legacy;

            bank.AbfStep.Set(0.0009765625);
            bank.AbfShift.Set(0);
            bank.AbfLeakage.Set(0.999664306640625);

            // Legacy gives a ±0.25 pattern that is negative on indices 0 and 1. Otherwise only
            // coefficient 0 is nonzero, at 0.9999998807907104.
            if (isLegacy)
            {
                bank.AbfPrefilterCoefficients_B[3].Set(0.25);
                bank.AbfPrefilterCoefficients_B[2].Set(0.25);
                bank.AbfPrefilterCoefficients_B[1].Set(-0.25);
                bank.AbfPrefilterCoefficients_B[0].Set(-0.25);
            }
            else
            {
                bank.AbfPrefilterCoefficients_B[3].Set(0.0);
                bank.AbfPrefilterCoefficients_B[2].Set(0.0);
                bank.AbfPrefilterCoefficients_B[1].Set(0.0);
                bank.AbfPrefilterCoefficients_B[0].Set(0.9999998807907104);
            }
        }
    }
}
