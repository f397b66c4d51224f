/*
 * An unsigned format in which every bit has a positive weight, so values run from 0 to
 * 2^IntegerWordLength − Resolution.
 */
using System;

namespace Dradedor.Legacy.SignalProcessing.Asp2.FixedPointArithmetic
{
    public class UnsignedFixedPointNumberFormat : FixedPointNumberFormat
    {
        public UnsignedFixedPointNumberFormat(int wordLength, int integerWordLength) : base(wordLength,integerWordLength)
        {
        }

        protected override double BitWeight(int pos)
        {
            return Math.Pow(2, pos - WordLength + IntegerWordLength);
        }

        public override double MinimumValue
        {
            get
            {
                return 0;
            }
        }

        public override double MaximumValue
        {
            get
            {
                // For 8ug0 the maximum is 1 − 1/256 = 0.99609375.
                return Math.Pow(2, IntegerWordLength) - Math.Pow(2, IntegerWordLength - WordLength);
            }
        }
    }
}
