/*
 * Writes the fixed step, shift and leakage entries of the beam-forming section of the system bank.
 * It then chooses one of two sets of four prefilter coefficients from the legacy flag in the
 * system defaults.
 */
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.ParameterSets;
 
namespace Dradedor.SignalProcessing.Asp2.Modules
{
    /// <summary>
    /// Beam forming bank.
    /// [DSP_System.abf]
    /// </summary>
    internal class DspSystemBeamFormingModule
    {
        /// <summary>
        /// Assemble beam forming.
        /// </summary>
        /// <param name="systemDefaultsMetadata">System defaults metadata.</param>
        /// <param name="bank">The bank to assembly into.</param>
        internal static void Assemble(DspSystemDefaultsMetadata systemDefaultsMetadata,
            DspSystemBankParameterSet bank)
        {
            bool opus3Legacy = systemDefaultsMetadata.Opus3Legacy;

            // Step, shift and leakage are the same whether or not the legacy flag is set.
            bank.AbfStep.Set(0.0009765625);
            bank.AbfShift.Set(0);
            bank.AbfLeakage.Set(0.999664306640625);
            // The legacy coefficients are ±0.25 and sum to zero, -0.25 at indices 0 and 1 and 0.25
            // at indices 2 and 3.
            if (opus3Legacy)
            {
                bank.AbfPrefilterCoefficients_B[3].Set(0.250);
                bank.AbfPrefilterCoefficients_B[2].Set(0.250);
                bank.AbfPrefilterCoefficients_B[1].Set(-0.250);
                bank.AbfPrefilterCoefficients_B[0].Set(-0.250);
            }
            else
            {
                // Outside legacy, only index 0 is nonzero, set just under 1.
                bank.AbfPrefilterCoefficients_B[3].Set(0.000);
                bank.AbfPrefilterCoefficients_B[2].Set(0.000);
                bank.AbfPrefilterCoefficients_B[1].Set(0.000);
                bank.AbfPrefilterCoefficients_B[0].Set(0.9999998807907104);
            }
        }
    }
}
