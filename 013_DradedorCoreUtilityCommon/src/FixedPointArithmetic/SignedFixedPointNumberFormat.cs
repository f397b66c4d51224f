/*
 * Two's-complement fixed-point format in which the top bit carries a negative weight, so (8, 8)
 * spans -128 to 127 in steps of 1.
 */
namespace Dradedor.Core.Utility.Common.FixedPointArithmetic
{
    using System;

    public class SignedFixedPointNumberFormat : FixedPointNumberFormat
    {
        public SignedFixedPointNumberFormat(int wordLength, int integerWordLength)
            : base(wordLength, integerWordLength)
        {
        }

        protected override double BitWeight(int pos)
        {
            // Bit pos weighs 2^(pos − WordLength + IntegerWordLength), and only the sign bit is
            // negated; for 8b1 the sign bit weighs -1.
            return (pos == this.WordLength - 1 ? -1 : 1) * Math.Pow(2, pos - this.WordLength + this.IntegerWordLength);
        }

        public override double MinimumValue => -Math.Pow(2, this.IntegerWordLength - 1);

        public override double MaximumValue => Math.Pow(2, this.IntegerWordLength - 1) - Math.Pow(2, this.IntegerWordLength - this.WordLength);
    }
}
