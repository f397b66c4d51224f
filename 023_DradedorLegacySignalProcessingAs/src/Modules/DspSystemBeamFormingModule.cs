/*
 * Loads fixed adaptive beam-former step, shift and leakage values into the system bank; only the
 * four prefilter coefficients depend on Opus3Legacy.
 */
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules
{
    internal class DspSystemBeamFormingModule
    {
        internal static void Assemble(DspSystemDefaultsMetadata systemDefaultsMetadata, DspSystemBankParameterSet bank)
        {
            bool opus3Legacy = systemDefaultsMetadata.Opus3Legacy;
            bank.AbfStep.Set(0.0009765625);
            bank.AbfShift.Set(0);
            bank.AbfLeakage.Set(0.999664306640625);
            // The legacy set puts -0.25, -0.25, 0.25 and 0.25 at indices 0 to 3, which sum to
            // zero. Otherwise only index 0 is nonzero, at just under 1.0.
            if (opus3Legacy)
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
