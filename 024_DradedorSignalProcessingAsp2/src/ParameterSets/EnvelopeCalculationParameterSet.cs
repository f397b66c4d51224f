/*
 * Declares a bank whose sole content is twelve UpdateRates unsigned fields, created against this
 * bank with arguments 4 and 0.
 */
namespace Dradedor.SignalProcessing.Asp2.ParameterSets
{
    using Dradedor.SignalProcessing.Asp2.Banks;
    using Dradedor.SignalProcessing.Asp2.Banks.Field;

    internal class EnvelopeCalculationParameterSet : Bank
    {
        public readonly UnsignedIntField[] UpdateRates;

        public EnvelopeCalculationParameterSet(Bank parent) : base(parent)
        {
            this.UpdateRates = UnsignedIntField.CreateArray(this, 12, 4, 0);
        }
    }
}
