/*
 * Unsigned fixed-point format in which every bit has a positive weight, so (8, -4) spans 0 to 2^-4
 * − 2^-12 in steps of 2^-12.
 */
namespace Dradedor.Core.Utility.Common.FixedPointArithmetic
{
    using System;

    public class UnsignedFixedPointNumberFormat : FixedPointNumberFormat
    {
        public UnsignedFixedPointNumberFormat(int wordLength, int integerWordLength)
            : base(wordLength, integerWordLength)
        {
        }

        protected override double BitWeight(int pos)
        {
            return Math.Pow(2, pos - this.WordLength + this.IntegerWordLength);
        }

        public override double MinimumValue => 0.0;

        /// <summary>
        /// One resolution step below 2^IntegerWordLength, for example 255 for (8, 8).
        /// </summary>
        public override double MaximumValue => Math.Pow(2, this.IntegerWordLength) - Math.Pow(2, this.IntegerWordLength - this.WordLength);
    }
}
