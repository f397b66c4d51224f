using System;

namespace Dradedor.Core.Utility.Common
{
    /// <summary>
    /// Static class defining various conversions between different representations.
    /// </summary>
    public static class Conversions
    {
        private const string invalidRadixArgumentFormatString = "Argument {0} must not be less than 2 or greater than 16.";
        private const string invalidDigitArgumentForamtString = "Invalid digit {0} for radix {1}.";

        /// <summary>
        /// Converts a binary-coded decimal 32-bit integer into a 32-bit integer. 
        /// </summary>
        /// <param name="number">A binary-coded decimal 32-bit integer</param>
        /// <returns>The same number converted to a 32-bit integer.</returns>
        public static uint BinaryCodedDecimalToUInt32(uint number) =>
            BinaryCodedNumberToUInt32(number, 10);

        /// <summary>
        /// Converts a 32-bit integer into binary-coded decimal.
        /// </summary>
        /// <param name="number">A 32-bit integer</param>
        /// <returns>The number converted into binary-coded decimal.</returns>
        public static uint UInt32ToBinaryCodedDecimal(uint number) =>
            UInt32ToBinaryCodedNumber(number, 10);

        /// <summary>
        /// General method to convert a binary-coded 32-bit number with any radix including,
        /// but not limited to, decimal or hexadecimal. This method is provided for completeness.
        /// The specialized method BinaryCodedDecimalToUInt32 should be used instead.
        /// </summary>
        /// <param name="number">A binary-coded number integer</param>
        /// <param name="toBase">A value between 2-16 specifying the radix of the binary-coded number.</param>
        /// <returns>The number converted into a 32-bit integer.</returns>
        public static uint BinaryCodedNumberToUInt32(uint number, uint toBase)
        {
            if (toBase > 16 || toBase < 2)
            {
                throw new ArgumentException(string.Format(invalidRadixArgumentFormatString, nameof(toBase)));
            }

            uint result = 0;
            uint power = 1;

            // Reads all eight 4-bit digits of the 32-bit value, least significant first, so
            // leading zero digits cost nothing.
            for (var offset = 0; offset < sizeof(int) * 8; offset += 4)
            {
                // Extract the 4-bit digit
                var digit = ((number >> offset) & 0x0F);

                // Check validity of digit
                if (digit >= toBase)
                {
                    // A single digit that is invalid for the radix, such as 0xA in binary-coded
                    // decimal, rejects the whole value.
                    throw new ArgumentException(string.Format(invalidDigitArgumentForamtString, digit, toBase));
                }

                // Add it with appropriate power
                result += digit * power;
                // Example in radix 10: 0x1234 gives 4*1 + 3*10 + 2*100 + 1*1000 = 1234.
                power *= toBase;
            }

            return result;
        }

        /// <summary>
        /// General method to convert a 32-bit number into binary-coded representation with any radix, including
        /// but not limited to, decimal or hexadecimal. This method is provided for completeness.
        /// The specialized method UInt32ToBinaryCodedDecimal should be used instead.
        /// </summary>
        /// <param name="number">A 32-bit integer.</param>
        /// <param name="fromBase">A value between 2-16 specifying the radix of the binary-coded number to convert into.</param>
        /// <returns>The number converted into binary-coded representation with the specified radix fromBase.</returns>
        public static uint UInt32ToBinaryCodedNumber(uint number, uint fromBase)
        {
            if (fromBase > 16 || fromBase < 2)
            {
                throw new ArgumentException(invalidRadixArgumentFormatString, nameof(fromBase));
            }

            uint result = 0;
            // Only eight digits fit in 32 bits, so higher digits are dropped; decimal 123456789
            // becomes 0x23456789.
            for (int power = 0; power < 8; power++)
            {
                // Each remainder is below fromBase, at most 15, so it fits one nibble; 1234 in
                // radix 10 becomes 0x1234.
                result += ((number % fromBase) << (4 * power));
                number /= fromBase;
            }
            return result;
        }
    }
}
