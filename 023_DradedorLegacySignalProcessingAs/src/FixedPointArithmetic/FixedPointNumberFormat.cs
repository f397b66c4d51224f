/*
 * Describes a fixed-point format by WordLength, its total bit count, and IntegerWordLength, which
 * sets the scale. Resolution, the value of one step, is 2^(IntegerWordLength − WordLength).
 * GetRepresentation quantizes a double to a multiple of Resolution and then saturates it or wraps
 * it into range. GetAsUnsignedInteger turns that result into the raw bit pattern, which the byte,
 * bit-array, text and hex methods lay out. GetFromBytes and GetFromUnsignedInteger go back by
 * summing the BitWeight of each set bit, which the subclasses define along with the range limits.
 */
using System;
using System.Text;
using Dradedor.Legacy.SignalProcessing.Asp2.Utility;
using System.Collections;
using System.Globalization;

namespace Dradedor.Legacy.SignalProcessing.Asp2.FixedPointArithmetic
{
    public abstract class FixedPointNumberFormat
    {
        /// <summary>
        /// As examples of the predefined formats, 8b8 is signed with Resolution 1 and range
        /// −128..127, and 8ugm5 is unsigned with Resolution 2^−13.
        /// </summary>
        public static readonly FixedPointNumberFormat FixedPointNumber8b8 = new SignedFixedPointNumberFormat(8, 8);
        public static readonly FixedPointNumberFormat FixedPointNumber8b1 = new SignedFixedPointNumberFormat(8, 1);
        public static readonly FixedPointNumberFormat FixedPointNumber10b1 = new SignedFixedPointNumberFormat(10, 1);

        public static readonly FixedPointNumberFormat FixedPointNumber8ugm1 = new UnsignedFixedPointNumberFormat(8, -1);
        public static readonly FixedPointNumberFormat FixedPointNumber8ug0 = new UnsignedFixedPointNumberFormat(8, 0);
        public static readonly FixedPointNumberFormat FixedPointNumber8ugm5 = new UnsignedFixedPointNumberFormat(8, -5);
        public static readonly FixedPointNumberFormat FixedPointNumber8ugm8 = new UnsignedFixedPointNumberFormat(8, -8);
        public static readonly FixedPointNumberFormat FixedPointNumber8ugm4 = new UnsignedFixedPointNumberFormat(8, -4);
        public static readonly FixedPointNumberFormat FixedPointNumber8ug12 = new UnsignedFixedPointNumberFormat(8, 12);
        public static readonly FixedPointNumberFormat FixedPointNumber8ug1 = new UnsignedFixedPointNumberFormat(8, 1);

        public int WordLength { get; }

        public int IntegerWordLength { get; }

        public double Resolution { get; }

        public double[] AllValues
        {
            get
            {
                // There is one entry per bit pattern, ascending from MinimumValue in steps of
                // Resolution; for 8ug0 the entries are 0, 1/256 … 255/256.
                double[] values = new double[(int)Math.Pow(2, WordLength)];
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = MinimumValue + i * Resolution; // Should result in exact values, since we are dealing with powers of 2.
                }
                return values;
            }
        }

        public int NumberOfValues
        {
            get
            {
                return 1 << WordLength;
            }
        }

        public string AllValuesAsString
        {
            get
            {
                // The invariant culture keeps the decimal separator a dot. The trailing space
                // after the last value is removed before the closing bracket.
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append("[");
                foreach (double value in AllValues)
                    stringBuilder.Append(value.ToString(CultureInfo.InvariantCulture) + " ");
                if (stringBuilder.Length > 0)
                    stringBuilder.Remove(stringBuilder.Length - 1, 1);
                stringBuilder.Append("]");
                return stringBuilder.ToString();
            }
        }

        public string NumberFormatDefinitionAsString
        {
            get
            {
                // Rebuilds the naming pattern of the predefined fields: "b" for a negative
                // minimum, "ug" otherwise, and "m" before the magnitude of a negative
                // IntegerWordLength. For example, Unsigned(8, −5) gives "8ugm5".
                return String.Format("{0}" + 
                    (MinimumValue < 0 ? "b" : "ug") +
                    (IntegerWordLength < 0 ? "m{1}" : "{1}"), 
                    WordLength, Math.Abs(IntegerWordLength));
            }
        }

        public abstract double MinimumValue { get; }

        public abstract double MaximumValue { get; }

        protected abstract double BitWeight(int pos);

        protected FixedPointNumberFormat(int wordLength, int integerWordLength)
        {
            WordLength = wordLength;
            IntegerWordLength = integerWordLength;
            // With WordLength 8 and IntegerWordLength 1 this is 2^−7 = 0.0078125.
            Resolution = Math.Pow(2, IntegerWordLength - WordLength);
        }

        /// <summary>
        /// Returns the nearest representable value as a double, not a bit pattern. The input is
        /// scaled to step units, quantized, scaled back and then brought into range.
        /// </summary>
        public double GetRepresentation(
            double inputNumber, 
            QuantizationMode quantizationMode = QuantizationMode.Round,
            OverflowMode overFlowMode = OverflowMode.Saturation)
        {
            double intRep = inputNumber / Resolution;
            switch (quantizationMode)
            {
                case QuantizationMode.Truncate:
                    intRep = Math.Floor(intRep);
                    break;
                case QuantizationMode.Round:
                    intRep = Math.Round(intRep, MidpointRounding.AwayFromZero); // 1.5 ==> 2 and -0.5 ==> -1   See i.e. http://en.wikipedia.org/wiki/Rounding#Round_half_away_from_zero
                    break;
                case QuantizationMode.Ceiling:
                    intRep = Math.Ceiling(intRep);
                    break;
                case QuantizationMode.Fix:
                case QuantizationMode.TruncateToZero:
                    // Drops the fraction toward zero, so −2.7 becomes −2, whereas Truncate's floor
                    // gives −3.
                    intRep = Math.Sign(intRep) * Math.Floor(Math.Abs(intRep));
                    break;
                case QuantizationMode.RoundMidPointToMinusInfinity:
                    intRep = Math.Ceiling(intRep - 0.5); // If we add 0.5 and then use floor, 1.5 will be rounded to 1. Instead, 1.5 shall be rounded to 2; thus, we should use ceil and then subtract 0.5.
                    break;
                default:
                    throw new NotSupportedException("Quantization mode not supported.");
            }

            intRep *= Resolution;

            switch (overFlowMode)
            {
                case OverflowMode.Saturation:
                    // Clamps to the range; for example, 200 in 8b8 becomes 127.
                    intRep = Math.Max(MinimumValue, Math.Min(intRep, MaximumValue));
                    break;
                case OverflowMode.WrapAround:
                    // The signed wrap uses a range width of −2·MinimumValue. The width is added
                    // before the second modulo because C# % keeps the dividend's sign. For 8b8,
                    // 130 gives −126 and −130 gives 126. Unsigned formats wrap modulo
                    // 2^IntegerWordLength, so 8ug0 maps 1.25 to 0.25.
                    if (MinimumValue < 0)
                        intRep = ((intRep - MinimumValue) % (-2 * MinimumValue) - 2 * MinimumValue) % (-2 * MinimumValue) + MinimumValue;
                    else
                        intRep = (intRep % Math.Pow(2, IntegerWordLength) + Math.Pow(2, IntegerWordLength)) % Math.Pow(2, IntegerWordLength);
                    break;
                default:
                    throw new NotSupportedException("Overflow mode not supported.");
            }

            return intRep;
        }

        /// <summary>
        /// Packs the pattern into ceil(WordLength/8) bytes, with the top bit in bit 7 of byte 0
        /// when mostSignificantByteFirst is set. msbFirstRightAligned shifts every bit by 8 −
        /// WordLength%8, which moves the unused bits to the start of byte 0. For WordLength 10, the
        /// lowest bit then lands in bit 0 of byte 1 instead of bit 6.
        /// </summary>
        public byte[] GetRepresentationAsByteArray(
            double inputNumber, 
            bool mostSignificantByteFirst = true, 
            bool msbFirstRightAligned = false, 
            QuantizationMode quantizationMode = QuantizationMode.Round,
            OverflowMode overFlowMode = OverflowMode.Saturation)
        {
            byte[] arrayRep = new byte[(WordLength / 8) + ((WordLength % 8) == 0 ? 0 : 1)];

            // This uses the caller's quantization mode (Round by default), unlike the
            // TruncateToZero default of GetAsUnsignedInteger.
            ulong ulongRep = GetAsUnsignedInteger(inputNumber, quantizationMode, overFlowMode);

            int offset = msbFirstRightAligned && mostSignificantByteFirst && ((WordLength % 8) != 0)? 8 - (WordLength%8) : 0;

            for (int i = 0; i < WordLength; i++)
            {
                int wordLengthOffseted = i + offset;
                int byteIndex = wordLengthOffseted / 8;
                int offsettedIndex = mostSignificantByteFirst ? 7 - (wordLengthOffseted % 8) : wordLengthOffseted % 8;
                int index = mostSignificantByteFirst ? (WordLength - 1 - i) : i;
                arrayRep[byteIndex] |=
                    (byte)((ulong)((long)ulongRep & (1L << index)) >> index << offsettedIndex);
            }

            return arrayRep;
        }

        public BitArray GetRepresentationAsBitArray(
            double inputNumber, 
            bool mostSignificantBitFirst = true, 
            QuantizationMode quantizationMode = QuantizationMode.Round,
            OverflowMode overFlowMode = OverflowMode.Saturation)
        {
            BitArray arrayRep = new BitArray(WordLength,false);

            // The value is quantized with the caller's modes first, so the following conversion
            // only sees a representable value, which its TruncateToZero and Saturation leave
            // unchanged.
            double doubleRep = GetRepresentation(inputNumber, quantizationMode, overFlowMode);
            ulong ulongRep = GetAsUnsignedInteger(doubleRep, QuantizationMode.TruncateToZero, OverflowMode.Saturation);

            for (int i = 0; i < WordLength; i++)
            {
                int index = mostSignificantBitFirst ? (WordLength - 1 - i) : i;
                arrayRep[i] = ((long)ulongRep & (1L << index)) != 0;
            }

            return arrayRep;
        }

        public string GetRepresentationAsString(double number)
        {
            return ByteUtility.BytesToBinaryText(GetRepresentationAsByteArray(number));
        }

        /// <summary>
        /// Reverses GetRepresentationAsByteArray using the same layout flags; isRighShifted plays
        /// the role of msbFirstRightAligned. At least ceil(WordLength/8) bytes are required, and
        /// any extra bytes are ignored.
        /// </summary>
        public double GetFromBytes(byte[] bytes, bool mostSignificantByteFirst = true, bool isRighShifted = false)
        {
            if ((bytes == null) || (bytes.Length < (WordLength / 8) + ((WordLength % 8) == 0 ? 0 : 1)))
                throw new ArgumentOutOfRangeException();

            double dRep = 0;

            int offset = ((WordLength % 8) != 0) && mostSignificantByteFirst && isRighShifted? 8 - (WordLength % 8) : 0;

            for (int i = 0; i < WordLength; i++)
            {
                int wordLengthOffsetted = i + offset;
                int byteIndex = wordLengthOffsetted / 8;
                int offsettedIndex = mostSignificantByteFirst ? 7 - (wordLengthOffsetted % 8) : wordLengthOffsetted % 8;
                int index = mostSignificantByteFirst ? (WordLength - 1 - i) : i;
                dRep +=
                    (bytes[byteIndex] & (1 << offsettedIndex)) != 0 ?
                    BitWeight(index) : 0;
            }

            return dRep;
        }

        /// <summary>
        /// Bits at or above WordLength are ignored. For 8b1, 0xC0 gives −1 + 0.5 = −0.5.
        /// </summary>
        public double GetFromUnsignedInteger(ulong longValue)
        {
            double dRep = 0;

            for (int i = 0; i < WordLength; i++)
            {
                dRep += (((long)longValue & (1L << i)) != 0 ? BitWeight(i) : 0);
            }

            return dRep;
        }

        /// <summary>
        /// For signed formats, subtracting 2·MinimumValue/Resolution adds 2^WordLength and the
        /// modulo drops it again, which yields two's complement. For 8b1, −0.5 gives (−64 + 256) %
        /// 256 = 0xC0, while 0.5 gives 64.
        /// </summary>
        public ulong GetAsUnsignedInteger(
            double value, 
            QuantizationMode quantizationMode = QuantizationMode.TruncateToZero, 
            OverflowMode overFlowMode = OverflowMode.Saturation)
        {
            double dRep = GetRepresentation(value, quantizationMode, overFlowMode);

            ulong longValue = (ulong)Math.Round((dRep / Resolution - 2 * MinimumValue / Resolution) % Math.Pow(2, WordLength), 0);
            
            return longValue;
        }

        public string GetAsHexNumber(double value)
        {
            // Always prints eight bytes, highest first, each preceded by a space; for 8b1 with
            // −0.5 the output is " 00 00 00 00 00 00 00 C0".
            ulong longValue = GetAsUnsignedInteger(value);

            StringBuilder hex = new StringBuilder();

            for (int i = 0; i < 8; i++)
                hex.AppendFormat(" {0:X2}", (byte)((ulong)((long)longValue & (0xFFL << 8 * (7 - i))) >> 8 * (7 - i)));

            return hex.ToString();
        }
    }
}
