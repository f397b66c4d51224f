/*
 * Declares the gating parameter bank: seven arrays of twelve entries each, for enable and syllable
 * flags, delay, refractory and super counters, envelope threshold and an IIR coefficient. All
 * arrays are created against this bank in declaration order, with no padding calls between them,
 * so keep that order when adding or moving fields.
 */
namespace Dradedor.SignalProcessing.Asp2.ParameterSets
{
    using Dradedor.SignalProcessing.Asp2.Banks;
    using Dradedor.SignalProcessing.Asp2.Banks.Field;
    using Dradedor.SignalProcessing.Asp2.FixedPointArithmetic;

    internal class GatingParameterSet : Bank
    {
        public readonly BoolField[] Enabled;
        public readonly BoolField[] SyllableEnabled;
        public readonly UnsignedIntField[] Delay;
        public readonly UnsignedIntField[] RefractoryCounter;
        public readonly UnsignedIntField[] SuperCounter;
        public readonly UnsignedIntField[] EnvelopeThreshold;
        public readonly FixedPointNumberField[] IirCoefficient;

        public GatingParameterSet(Bank parent) : base(parent)
        {
            this.Enabled = BoolField.CreateArray(this, 12, false);
            this.SyllableEnabled = BoolField.CreateArray(this, 12, false);
            this.Delay = UnsignedIntField.CreateArray(this, 12, 2, 0);
            this.RefractoryCounter = UnsignedIntField.CreateArray(this, 12, 12, 0);
            this.SuperCounter = UnsignedIntField.CreateArray(this, 12, 8, 0);
            this.EnvelopeThreshold = UnsignedIntField.CreateArray(this, 12, 8, 0);
            // The IIR coefficient is the only fixed-point array here, using an unsigned format
            // built with arguments 8 and 0.
            this.IirCoefficient = FixedPointNumberField.CreateArray(this, 12, new UnsignedFixedPointNumberFormat(8, 0), 0.0);
        }
    }
}
