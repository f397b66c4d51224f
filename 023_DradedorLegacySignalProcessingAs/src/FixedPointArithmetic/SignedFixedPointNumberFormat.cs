/*
 * A signed two's-complement format in which the top bit weighs −2^(IntegerWordLength−1), and
 * values run from that weight up to 2^(IntegerWordLength−1) − Resolution.
 */
using System;

namespace Dradedor.Legacy.SignalProcessing.Asp2.FixedPointArithmetic
{
    public class SignedFixedPointNumberFormat : FixedPointNumberFormat
    {
        public SignedFixedPointNumberFormat(int wordLength, int integerWordLength) : base(wordLength,integerWordLength)
        {
        }

        /// <summary>
        /// For 8b1, bit 7 weighs −1 and bit 0 weighs 2^−7.
        /// </summary>
        protected override double BitWeight(int pos)
        {
            return ((pos == (WordLength - 1)) ? -1 : 1) * Math.Pow(2, pos - WordLength + IntegerWordLength);
        }

        public override double MinimumValue
        {
            get
            {
                return -Math.Pow(2, IntegerWordLength - 1);
            }
        }

        public override double MaximumValue
        {
            get
            {
                return Math.Pow(2, IntegerWordLength - 1) - Math.Pow(2, IntegerWordLength - WordLength);
            }
        }
    }
}
