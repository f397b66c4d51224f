using System;

namespace Dradedor.SignalProcessing.Asp2.FixedPointArithmetic
{
    /// <summary>
    /// A fixed-point word of WordLength bits whose integer part is IntegerWordLength bits; the
    /// integer length may be negative or larger than the word.
    /// </summary>
    public abstract class FixedPointNumberFormat
    {
        // Named word length, "b" signed or "ug" unsigned, then integer length ("m" for minus).
        public static readonly FixedPointNumberFormat FixedPointNumber8b1 = new SignedFixedPointNumberFormat(8, 1);
        public static readonly FixedPointNumberFormat FixedPointNumber10b1 = new SignedFixedPointNumberFormat(10, 1);
        public static readonly FixedPointNumberFormat FixedPointNumber8ugm1 = new UnsignedFixedPointNumberFormat(8, -1);
        public static readonly FixedPointNumberFormat FixedPointNumber8ug0 = new UnsignedFixedPointNumberFormat(8, 0);
        /// <summary>
        /// Integer length -5 gives a resolution of 2^-13 and a maximum of 2^-5 - 2^-13.
        /// </summary>
        public static readonly FixedPointNumberFormat FixedPointNumber8ugm5 = new UnsignedFixedPointNumberFormat(8, -5);
        public static readonly FixedPointNumberFormat FixedPointNumber8ugm8 = new UnsignedFixedPointNumberFormat(8, -8);
        public static readonly FixedPointNumberFormat FixedPointNumber8ugm4 = new UnsignedFixedPointNumberFormat(8, -4);
        /// <summary>
        /// Integer length 12 with 8 bits gives a resolution of 2^4 = 16, so values run from 0 to
        /// 4080 in steps of 16.
        /// </summary>
        public static readonly FixedPointNumberFormat FixedPointNumber8ug12 = new UnsignedFixedPointNumberFormat(8, 12);
        public static readonly FixedPointNumberFormat FixedPointNumber8ug1 = new UnsignedFixedPointNumberFormat(8, 1);

        public int WordLength { get; }
        public int IntegerWordLength { get; }
        /// <summary>Weight of the least significant bit: 2^(IntegerWordLength - WordLength).</summary>
        public double Resolution { get; }
        public abstract double MinimumValue { get; }
        public abstract double MaximumValue { get; }
        protected abstract double BitWeight(int pos);

        protected FixedPointNumberFormat(int wordLength, int integerWordLength)
        {
            WordLength = wordLength;
            IntegerWordLength = integerWordLength;
            Resolution = Math.Pow(2, IntegerWordLength - WordLength);
        }

        /// <summary>
        /// Quantizes to a multiple of Resolution first, then limits the result to the range.
        /// </summary>
        public double GetRepresentation(double inputNumber, QuantizationMode quantizationMode = QuantizationMode.Round,
            OverflowMode overFlowMode = OverflowMode.Saturation)
        {
            double intRep = inputNumber / Resolution;
            switch (quantizationMode)
            {
                case QuantizationMode.Truncate:
                    intRep = Math.Floor(intRep);
                    break;
                case QuantizationMode.Round:
                    // Midpoints go away from zero, so 2.5 becomes 3 and -2.5 becomes -3, unlike
                    // the default banker's rounding of Math.Round.
                    intRep = Math.Round(intRep, MidpointRounding.AwayFromZero);
                    break;
                case QuantizationMode.Ceiling:
                    intRep = Math.Ceiling(intRep);
                    break;
                case QuantizationMode.Fix:
                case QuantizationMode.TruncateToZero:
                    // Both modes cut toward zero, so -2.7 becomes -2 and 2.7 becomes 2.
                    intRep = Math.Sign(intRep) * Math.Floor(Math.Abs(intRep));
                    break;
                case QuantizationMode.RoundMidPointToMinusInfinity:
                    // Midpoints go down, so 2.5 becomes 2 and -2.5 becomes -3, while 2.6 still
                    // becomes 3.
                    intRep = Math.Ceiling(intRep - 0.5);
                    break;
                default:
                    throw new NotSupportedException("Quantization mode not supported.");
            }
            intRep *= Resolution;
            switch (overFlowMode)
            {
                case OverflowMode.Saturation:
                    return Math.Max(MinimumValue, Math.Min(intRep, MaximumValue));
                case OverflowMode.WrapAround:
                    // For signed formats the period is -2 * MinimumValue = 2^IntegerWordLength.
                    // Double % keeps the dividend's sign, so the period is added and % applied
                    // again to land in [MinimumValue, MaximumValue]. Example for 8b1: 1.0 wraps to
                    // -1.0.
                    return MinimumValue < 0
                        ? ((intRep - MinimumValue) % (-2 * MinimumValue) - 2 * MinimumValue) % (-2 * MinimumValue) + MinimumValue
                        : (intRep % Math.Pow(2, IntegerWordLength) + Math.Pow(2, IntegerWordLength)) % Math.Pow(2, IntegerWordLength);
                default:
                    throw new NotSupportedException("Overflow mode not supported.");
            }
        }

        /// <summary>
        /// Reads the low WordLength bits as a two's-complement or unsigned pattern.
        /// </summary>
        public double GetFromUnsignedInteger(ulong longValue)
        {
            double dRep = 0;
            // Bits above WordLength are ignored. Each set bit adds its weight, so the sign bit of
            // a signed format subtracts.
            for (var i = 0; i < WordLength; i++)
                dRep += ((long)longValue & (1L << i)) != 0 ? BitWeight(i) : 0;
            return dRep;
        }

        /// <summary>
        /// The raw bit pattern in 0 to 2^WordLength - 1; negatives map to two's complement.
        /// </summary>
        public ulong GetAsUnsignedInteger(double value, QuantizationMode quantizationMode = QuantizationMode.TruncateToZero,
            OverflowMode overFlowMode = OverflowMode.Saturation)
        {
            // The default quantization here truncates toward zero, unlike the rounding default of
            // GetRepresentation.
            double dRep = GetRepresentation(value, quantizationMode, overFlowMode);
            // For signed formats -2 * MinimumValue / Resolution is 2^WordLength, so negatives gain
            // one full period before the %. Example for 8b1: -1.0 gives -128 + 256 = 128, while
            // 0.5 gives 64. Unsigned formats add nothing.
            return (ulong)Math.Round((dRep / Resolution - 2 * MinimumValue / Resolution) % Math.Pow(2, WordLength), 0);
        }
    }

    public class SignedFixedPointNumberFormat : FixedPointNumberFormat
    {
        public SignedFixedPointNumberFormat(int wordLength, int integerWordLength) : base(wordLength, integerWordLength)
        {
        }

        // The top bit weighs -2^(IntegerWordLength-1).
        protected override double BitWeight(int pos)
        {
            return (pos == WordLength - 1 ? -1 : 1) * Math.Pow(2, pos - WordLength + IntegerWordLength);
        }

        /// <summary>
        /// Example for 8b1: the range is -1 to 1 - 2^-7, and the sign bit counts toward
        /// IntegerWordLength.
        /// </summary>
        public override double MinimumValue => -Math.Pow(2, IntegerWordLength - 1);

        public override double MaximumValue => Math.Pow(2, IntegerWordLength - 1) - Math.Pow(2, IntegerWordLength - WordLength);
    }

    public class UnsignedFixedPointNumberFormat : FixedPointNumberFormat
    {
        public UnsignedFixedPointNumberFormat(int wordLength, int integerWordLength) : base(wordLength, integerWordLength)
        {
        }

        protected override double BitWeight(int pos)
        {
            return Math.Pow(2, pos - WordLength + IntegerWordLength);
        }

        public override double MinimumValue => 0;

        public override double MaximumValue => Math.Pow(2, IntegerWordLength) - Math.Pow(2, IntegerWordLength - WordLength);
    }
}
