/*
 * Maps the metadata's minimum input power to a bank parameter with a fixed linear formula and
 * stores the result in the bank.
 */
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules
{
    internal class DspSystemInputExpanderModule
    {
        internal static void Assemble(DspSystemInputExpanderMetadata metadata, DspSystemBankParameterSet bank)
        {
            var thresMax = metadata.InputPowerEstimationMinPow_dBSPL;
            var thresMin = thresMax - 108.4;
            var m = 0.3321928094887363;
            var q = -10.2;
            // For example, a metadata value of 100 gives thresMin -8.4, so the stored value is
            // about -2.79 - 10.2 = -12.99.
            bank.InputPowerEstimationMinPow.Set(m * thresMin + q);
        }
    }
}
