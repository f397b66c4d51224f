/*
 * Holds one gating table for 12 channels as a bank of fields, all created in the constructor
 * against this bank. Each array is built with a single CreateArray call, so all 12 entries of one
 * array are created before the next array starts. The arrays follow the order of the assignments:
 * enable flags, syllable flags, delays, refractory and super counters, envelope thresholds and IIR
 * coefficients. The class has no methods, and callers read and write the public field arrays
 * directly.
 */
using Banks = Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using FixFmt = Dradedor.Legacy.SignalProcessing.Asp2.FixedPointArithmetic;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
    /// <summary>
    /// A class representing the structure of a gating table.
    /// </summary>
    internal class GatingParameterSet : Banks.Bank
    {
        #region Fields

        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.BoolField[] Enabled;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.BoolField[] SyllableEnabled;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField[] Delay;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField[] RefractoryCounter;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField[] SuperCounter;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField[] EnvelopeThreshold; // Upwards
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.FixedPointNumberField[] IirCoefficient;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Constructor for class GatingParameterSet.
        /// </summary>
        public GatingParameterSet(Banks.Bank parent) : base(parent)
        {
            // Every array has 12 entries, one per channel; both flag arrays start false and every
            // integer field starts at 0.
            Enabled = Banks.Field.BoolField.CreateArray(this, 12, false);
            SyllableEnabled = Banks.Field.BoolField.CreateArray(this, 12, false);
            Delay = Banks.Field.UnsignedIntField.CreateArray(this, 12, 2, 0);
            RefractoryCounter = Banks.Field.UnsignedIntField.CreateArray(this, 12, 12, 0);
            SuperCounter = Banks.Field.UnsignedIntField.CreateArray(this, 12, 8, 0);    // Sets the speed of
                                                                                        // gating behind a speech signal
            EnvelopeThreshold = Banks.Field.UnsignedIntField.CreateArray(this, 12, 8, 0); // Upwards
            // The IIR coefficients use an unsigned fixed-point format constructed with (8, 8) and
            // start at 0.0, unlike the integer counters above.
            IirCoefficient = Banks.Field.FixedPointNumberField.CreateArray(this, 12,
                new FixFmt.UnsignedFixedPointNumberFormat(8, 8), 0.0);
        }
        #endregion // Constructors
    }
}
