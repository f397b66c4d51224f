using Banks = Dradedor.Legacy.SignalProcessing.Asp2.Banks;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
    /// <summary>
    /// Contains a bank of fields that defines the update rates used in
    /// the envelope calculations.
    /// </summary>
    internal class EnvelopeCalculationParameterSet : Banks.Bank
    {
        #region Fields

        /// <summary>
        /// One 4-bit update rate per channel, 12 channels, 48 bits in all.
        /// </summary>
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField[] UpdateRates;

        #endregion // Fields

        #region Constructors

        public EnvelopeCalculationParameterSet(Banks.Bank parent) : base(parent)
        {
            // Each field is 4 bits wide with default 0, so a rate can hold 0 to 15.
            UpdateRates = Banks.Field.UnsignedIntField.CreateArray(this, 12, 4, 0);
        }
        #endregion // Constructors
    }
}
