using System;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Utility
{
    internal static class Conversions
    {
        private const string invalidRadixArgumentFormatString = "Argument {0} must not be less than 2 or greater than 16.";
        private const string invalidDigitArgumentForamtString = "Invalid digit {0} for radix {1}.";

        /// <summary>
        /// Converts a number coded in binary coded decimal format (BDC) to radix 10.
        /// </summary>
        /// <param name="number">A Unsigned integer number to convert. Every 4 lsb shall be a digit [0..9].</param>
        /// <returns>Unsigned integer representation of the input number in radix 10.</returns>
        public static uint BinaryCodedDecimalToUInt32(uint number)
        {
            return BinaryCodedNumberToUInt32(number, 10);
        }

        /// <summary>
        /// Converts a number stored in radix 10 to binary coded decimal format (BCD).
        /// </summary>
        /// <param name="number">Unsigned integer representation of the input number in radix 10.</param>
        /// <returns>A Unsigned integer number to convert. Every 4 bits represent a decimal digit [0..9].</returns>
        public static uint UInt32ToBinaryCodedDecimal(uint number)
        {
            return UInt32ToBinaryCodedNumber(number, 10);
        }

        /// <summary>
        /// Converts a number coded in binary coded format with arbitrary radix to radix 10.
        /// </summary>
        /// <param name="number">A Unsigned integer number to convert. Every 4 bits represent a digit in radix 2..16.</param>
        /// <param name="toBase">radix of the binary coded number.</param>
        /// <returns>Unsigned integer representation of the input number in radix 10.</returns>
        public static uint BinaryCodedNumberToUInt32(uint number, uint toBase)
        {
            if (toBase < 2 || toBase > 16)
                throw new ArgumentException(String.Format(invalidRadixArgumentFormatString, "toBase"));

            uint ret = 0;
            uint p = 1;

            // All eight nibbles are read, so a stray high nibble that is not a valid digit throws
            // as well. Example: 0x1234 with base 10 gives 1234.
            for (var i = 0;
                i < 32;
                i += 4, p *= toBase)
            {
                var digit = (number >> i) & 0x0f;
                if (!(digit < toBase))
                    throw new ArgumentException(String.Format(invalidDigitArgumentForamtString, digit, toBase));

                // Each digit is weighted by p. p is multiplied by the base after every nibble, so
                // the value after the last nibble is never used.
                ret += digit*p;
            }

            return ret;
        }

        /// <summary>
        /// Converts a number stored in radix 10 to binary coded number in given radix(2..16).
        /// </summary>
        /// <param name="number">Unsigned integer representation of the input number in radix 10.</param>
        /// <param name="fromBase">radix of the binary coded number</param>
        /// <returns>A Unsigned integer number to convert. Every 4 bits represent a digit in radix 2..16.</returns>
        public static uint UInt32ToBinaryCodedNumber(uint number, uint fromBase)
        {
            if (fromBase < 2 || fromBase > 16)
                throw new ArgumentException(String.Format(invalidRadixArgumentFormatString, "fromBase"), "fromBase");

            uint ret = 0;

            // Exactly eight digits are produced, and any higher digits of number are dropped.
            // Example: 1234 becomes 0x1234, while 123456789 in base 10 loses its leading 1.
            for (var i = 0;
                i < 32;
                i += 4, number /= fromBase)
            {
                // Each remainder is the next digit upward. It is placed in the next 4-bit slot
                // starting from the lowest.
                ret += (number%fromBase) << i;
            }

            return ret;
        }
    }
}
