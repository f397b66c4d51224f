/*
 * Converts the expander's minimum input-power setting from dB SPL into a bank parameter through a
 * fixed linear mapping, then stores it in the bank.
 */
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.ParameterSets;

namespace Dradedor.SignalProcessing.Asp2.Modules
{
    internal class DspSystemInputExpanderModule
    {
        internal static void Assemble(DspSystemInputExpanderMetadata metadata,
            DspSystemBankParameterSet bank)
        {
            double fromSplFactor = 0.3321928094887363;
            double aux = metadata.InputPowerEstimationMinPow_dBSPL 
                - 108.4;
            // For example, 108.4 dB SPL makes aux 0, so par is -10.2.
            double par = fromSplFactor * aux + -10.2;
            bank.InputPowerEstimationMinPow.Set(par);
        }
    }
}
