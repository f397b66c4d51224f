/*
 * Maps the expander's minimum input power from dB SPL to an internal value with a linear formula
 * and stores it in the bank parameter.
 */
using Dradedor.Core.Hardware.Processors.Opus4.Metadata;
using Dradedor.Core.Hardware.Processors.Opus4.ParameterSets;

namespace Dradedor.Core.Hardware.Processors.Opus4.Modules
{
    internal class DspSystemInputExpanderModule
    {
        internal static void Assemble(DspSystemInputExpanderMetadata metadata, DspSystemBankParameterSet bank)
        {
            double dB = metadata.InputPowerEstimationMinPow_dBSPL;

            // Example: 118.4 dB SPL gives an offset of 10, so the result is 0.3322 * 10 - 10.2 ≈
            // -6.88. Exactly 108.4 gives -10.2.
            double ratio = dB - 108.4;
            double estMinInternal = 0.3321928094887363 * ratio + -10.2;

            bank.InputPowerEstimationMinPow.Set(estMinInternal);
        }
    }
}
