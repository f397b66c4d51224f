/*
 * Models binary fixed-point formats set by a total word length and an integer word length, whose
 * codes are spaced 2^(integer − word length) apart. GetRepresentation is the core step: it
 * quantizes a double to a multiple of Resolution, then saturates or wraps it into the format's
 * range. GetAsUnsignedInteger turns that result into the raw bit pattern, which the byte,
 * bit-array, hex and string outputs lay out. GetFromBytes and GetFromUnsignedInteger decode a
 * pattern by summing per-bit weights, which the signed and unsigned subclasses supply through
 * BitWeight together with MinimumValue and MaximumValue.
 */
namespace Dradedor.Core.Utility.Common.FixedPointArithmetic
{
    using System;
    using System.Text;

    public abstract class FixedPointNumberFormat
    {
        /// <summary>
        /// Shared predefined formats. Each name ends with the text NumberFormatDefinitionAsString
        /// gives for it; for example, unsigned (8, -5) is 8ugm5, with range 0 to 2^-5 − 2^-13.
        /// </summary>
        public static FixedPointNumberFormat FixedPointNumber8b8 = new SignedFixedPointNumberFormat(8, 8);
        public static FixedPointNumberFormat FixedPointNumber8ug8 = new UnsignedFixedPointNumberFormat(8, 8);
        public static FixedPointNumberFormat FixedPointNumber8b1 = new SignedFixedPointNumberFormat(8, 1);
        public static FixedPointNumberFormat FixedPointNumber10b1 = new SignedFixedPointNumberFormat(10, 1);
        public static FixedPointNumberFormat FixedPointNumber8ugm1 = new UnsignedFixedPointNumberFormat(8, -1);
        public static FixedPointNumberFormat FixedPointNumber8ug0 = new UnsignedFixedPointNumberFormat(8, 0);
        public static FixedPointNumberFormat FixedPointNumber8ugm5 = new UnsignedFixedPointNumberFormat(8, -5);
        public static FixedPointNumberFormat FixedPointNumber8ugm8 = new UnsignedFixedPointNumberFormat(8, -8);
        public static FixedPointNumberFormat FixedPointNumber8ugm4 = new UnsignedFixedPointNumberFormat(8, -4);
        public static FixedPointNumberFormat FixedPointNumber8ug12 = new UnsignedFixedPointNumberFormat(8, 12);
        public static FixedPointNumberFormat FixedPointNumber8ug1 = new UnsignedFixedPointNumberFormat(8, 1);

        protected FixedPointNumberFormat(int wordLength, int integerWordLength)
        {
            this.WordLength = wordLength;
            this.IntegerWordLength = integerWordLength;

            // Spacing between neighbouring codes: for (8, 1) it is 2^-7 = 0.0078125, and a
            // negative integer word length such as (8, -4) gives 2^-12.
            this.Resolution = Math.Pow(2, integerWordLength - wordLength);
        }

        public int WordLength { get; }

        public int IntegerWordLength { get; }

        public double Resolution { get; }

        public abstract double MinimumValue { get; }

        public abstract double MaximumValue { get; }

        public double[] AllValues
        {
            get
            {
                // One entry per code, 2^WordLength in total, rising from MinimumValue in steps of
                // Resolution; for 8b8 this is -128, -127 … 127.
                double[] allValues = new double[(int)Math.Pow(2, this.WordLength)];
                for (int index = 0; index < allValues.Length; index++)
                {
                    allValues[index] = this.MinimumValue + index * this.Resolution;
                }

                return allValues;
            }
        }

        public int NumberOfValues => 1 << this.WordLength;

        public string AllValuesAsString
        {
            get
            {
                StringBuilder result = new StringBuilder();
                result.Append("[");
                foreach (double number in this.AllValues)
                {
                    result.Append(number.ToString(System.Globalization.CultureInfo.InvariantCulture) + " ");
                }

                // Drops the space after the last value, so 8ug8 gives [0 1 … 255].
                if (result.Length > 0)
                {
                    result.Remove(result.Length - 1, 1);
                }

                result.Append("]");
                return result.ToString();
            }
        }

        /// <summary>
        /// Signed formats print b and unsigned ones ug, and a negative integer word length is
        /// written as m plus its magnitude; for example, unsigned (8, -4) becomes 8ugm4.
        /// </summary>
        public string NumberFormatDefinitionAsString => string.Format("{0}" + (this.MinimumValue < 0 ? "b" : "ug") + (this.IntegerWordLength < 0 ? "m{1}" : "{1}"), this.WordLength, Math.Abs(this.IntegerWordLength));

        /// <summary>
        /// Quantizes and range-limits the value without producing bits, and every conversion to
        /// bits passes through here. For example, 8b1 with Round: 0.3 / 0.0078125 = 38.4, which
        /// rounds to 38 and gives 0.296875.
        /// </summary>
        public double GetRepresentation(double inputNumber, QuantizationMode quantizationMode = QuantizationMode.Round, OverflowMode overFlowMode = OverflowMode.Saturation)
        {
            // number of resolution
            double resolutionNumOfInput = inputNumber / this.Resolution;

            switch (quantizationMode)
            {
                case QuantizationMode.Truncate:
                    // Floor moves toward minus infinity, so -2.5 steps become -3, while
                    // TruncateToZero gives -2.
                    resolutionNumOfInput = Math.Floor(resolutionNumOfInput);
                    break;
                case QuantizationMode.Round:
                    resolutionNumOfInput = Math.Round(resolutionNumOfInput, MidpointRounding.AwayFromZero);
                    break;
                case QuantizationMode.Ceiling:
                    resolutionNumOfInput = Math.Ceiling(resolutionNumOfInput);
                    break;
                case QuantizationMode.Fix:
                case QuantizationMode.TruncateToZero:
                    resolutionNumOfInput = Math.Sign(resolutionNumOfInput) * Math.Floor(Math.Abs(resolutionNumOfInput));
                    break;

                // additional modes
                case QuantizationMode.RoundMidPointToMinusInfinity:
                    // Half-way cases go down: 2.5 becomes ceil(2.0) = 2 and -2.5 becomes
                    // ceil(-3.0) = -3, where Round would give 3 and -3.
                    resolutionNumOfInput = Math.Ceiling(resolutionNumOfInput - 0.5);
                    break;
                default:
                    throw new NotSupportedException("Quantization mode not supported.");
            }

            // convert to original scale
            double representation = resolutionNumOfInput * this.Resolution;

            switch (overFlowMode)
            {
                case OverflowMode.Saturation:
                    // Clamps to the format's range; for 8b1, an input of 1.5 becomes 0.9921875.
                    representation = Math.Max(this.MinimumValue, Math.Min(representation, this.MaximumValue));
                    break;
                case OverflowMode.WrapAround:
                    // C# % keeps the sign of the dividend, so the range width is added and % is
                    // applied again to get a non-negative offset. Signed 8b8: 130 gives
                    // (130+128)%256 = 2, and subtracting 128 gives -126. Unsigned 8ug8: -1 gives
                    // 255.
                    representation = this.MinimumValue < 0 ? ((((representation - this.MinimumValue) % (-2 * this.MinimumValue)) + (-2 * this.MinimumValue)) % (-2 * this.MinimumValue)) + this.MinimumValue : ((representation % Math.Pow(2, this.IntegerWordLength)) + Math.Pow(2, this.IntegerWordLength)) % Math.Pow(2, this.IntegerWordLength);
                    break;
                default:
                    throw new NotSupportedException("Overflow mode not supported.");
            }

            return representation;
        }

        public byte[] GetRepresentationAsByteArray(double inputNumber, bool mostSignificantByteFirst = true, bool msbFirstRightAligned = false, QuantizationMode quantizationMode = QuantizationMode.Round, OverflowMode overFlowMode = OverflowMode.Saturation)
        {
            // Enough bytes to hold WordLength bits, rounded up, so 10 bits need 2.
            byte[] convertedBytes = new byte[(this.WordLength / 8) + (this.WordLength % 8 == 0 ? 0 : 1)];
            ulong quantized = this.GetAsUnsignedInteger(inputNumber, quantizationMode, overFlowMode);
            // With MSB first and right alignment, leading padding bits make the pattern end at bit
            // 0 of the last byte; for 10 bits the offset is 6. Otherwise the pattern starts at bit
            // 7 of byte 0, and the unused low bits of the last byte stay zero.
            int bitOffset = msbFirstRightAligned && mostSignificantByteFirst && this.WordLength % 8 != 0 ? 8 - (this.WordLength % 8) : 0;

            for (int index = 0; index < this.WordLength; index++)
            {
                // find index in byte array
                int indexWithOffset = index + bitOffset;
                int indexArray = indexWithOffset / 8;
                // Byte order and the bit order within each byte flip together: MSB first fills
                // each byte from bit 7 down, and LSB first fills it from bit 0 up.
                int indexWithinByte = mostSignificantByteFirst ? 7 - (indexWithOffset % 8) : indexWithOffset % 8;
                // Picks which code bit this position holds; with MSB first, position 0 takes bit
                // WordLength-1.
                int indexShifted = mostSignificantByteFirst ? this.WordLength - 1 - index : index;
                // Isolates that code bit as 0 or 1 and ORs it into place; the array starts zeroed,
                // so each position is set once.
                convertedBytes[indexArray] |= (byte)(((quantized & (ulong)((ulong)1L << indexShifted)) >> indexShifted) << indexWithinByte);
            }

            return convertedBytes;
        }

        public System.Collections.BitArray GetRepresentationAsBitArray(double inputNumber, bool mostSignificantBitFirst = true, QuantizationMode quantizationMode = QuantizationMode.Round, OverflowMode overFlowMode = OverflowMode.Saturation)
        {
            System.Collections.BitArray result = new System.Collections.BitArray(this.WordLength, false);
            double representation = this.GetRepresentation(inputNumber, quantizationMode, overFlowMode);
            // The value is already on the grid and in range after the call above, so this step
            // only converts it to its code.
            ulong quantized = this.GetAsUnsignedInteger(representation, QuantizationMode.TruncateToZero, OverflowMode.Saturation);
            for (int index = 0; index < this.WordLength; index++)
            {
                int indexWithinByte = mostSignificantBitFirst ? this.WordLength - 1 - index : index;
                // With mostSignificantBitFirst, result[0] holds the top code bit.
                result[index] = (quantized & (ulong)((ulong)1L << indexWithinByte)) != 0;
            }

            return result;
        }

        public string GetRepresentationAsString(double number)
        {
            // Uses the byte-layout defaults: MSB first, left-aligned, Round and Saturation.
            byte[] bytes = this.GetRepresentationAsByteArray(number);
            return ByteUtility.BytesToBinaryText(bytes);
        }

        public double GetFromBytes(byte[] bytes, bool mostSignificantByteFirst = true, bool isRighShifted = false)
        {
            // A null array or too few bytes throws; any bytes beyond the needed count are ignored.
            if (bytes == null || bytes.Length < (this.WordLength / 8) + (this.WordLength % 8 == 0 ? 0 : 1))
            {
                throw new ArgumentOutOfRangeException();
            }

            double result = 0;
            // isRighShifted has to match the msbFirstRightAligned value used when encoding, or
            // bits are read from the wrong positions.
            int bitOffset = this.WordLength % 8 != 0 && mostSignificantByteFirst && isRighShifted ? 8 - (this.WordLength % 8) : 0;
            for (int index = 0; index < this.WordLength; index++)
            {
                int indexWithOffset = index + bitOffset;
                int indexArray = indexWithOffset / 8;
                int indexWithinByte = mostSignificantByteFirst ? 7 - (indexWithOffset % 8) : indexWithOffset % 8;
                int indexShifted = mostSignificantByteFirst ? this.WordLength - 1 - index : index;
                // Sums the weight of each set bit, so the negative top-bit weight of a signed
                // format decodes two's complement directly.
                result += (bytes[indexArray] & (1 << indexWithinByte)) != 0 ? this.BitWeight(indexShifted) : 0;
            }

            return result;
        }

        public double GetFromUnsignedInteger(ulong longValue)
        {
            double result = 0;
            for (int index = 0; index < this.WordLength; index++)
            {
                // Only the low WordLength bits are read. For 8b8, 0xFD gives 125 from bits 0 and
                // 2–6, plus -128 from bit 7, for a total of -3.
                result += (longValue & (ulong)((ulong)1L << index)) != 0 ? this.BitWeight(index) : 0;
            }

            return result;
        }

        /// <summary>
        /// The default quantization here is TruncateToZero, unlike the Round default used
        /// elsewhere.
        /// </summary>
        public ulong GetAsUnsignedInteger(double value, QuantizationMode quantizationMode = QuantizationMode.TruncateToZero, OverflowMode overFlowMode = OverflowMode.Saturation)
        {
            // Subtracting 2·MinimumValue/Resolution adds 2^WordLength for signed formats and
            // nothing for unsigned ones; % 2^WordLength then maps the step count to its
            // two's-complement code. For 8b8, -3 gives (−3+256)%256 = 253 and 5 gives 261%256 = 5.
            // Math.Round absorbs floating-point error from the division.
            double representation = this.GetRepresentation(value, quantizationMode, overFlowMode);

            // the values are positive in the range considered
            return (ulong)Math.Round(((representation / this.Resolution) - (2 * this.MinimumValue / this.Resolution)) % Math.Pow(2, this.WordLength));
        }

        public string GetAsHexNumber(double value)
        {
            ulong unsignedNumber = this.GetAsUnsignedInteger(value);
            StringBuilder builder = new StringBuilder();
            // Always prints all eight bytes of the ulong, most significant first, each after a
            // space; for 8b8, -3 gives " 00 00 00 00 00 00 00 FD".
            for (int index = 0; index < 8; index++)
            {
                builder.AppendFormat(" {0:X2}", (byte)((unsignedNumber & (ulong)((ulong)0xffL << (8 * (7 - index)))) >> (8 * (7 - index))));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Value of code bit pos, where 0 is the least significant bit; decoding sums these
        /// weights.
        /// </summary>
        protected abstract double BitWeight(int pos);
    }
}
