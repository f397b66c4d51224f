using System;

namespace Dradedor.SignalProcessing.Asp2.Utility
{
    internal static class Conversions
    {
        /// <summary>0x1234 gives 1234; every nibble must be a decimal digit.</summary>
        public static uint BinaryCodedDecimalToUInt32(uint number)
        {
            uint ret = 0, p = 1;
            // All eight nibbles are always read, so 0x00000012 gives 12 and the result never
            // exceeds 99999999.
            for (var i = 0; i < 32; i += 4, p *= 10)
            {
                var digit = (number >> i) & 0x0f;
                if (digit > 9)
                    throw new ArgumentException($"Digit {digit} is not valid in radix 10.");
                ret += digit * p;
            }
            return ret;
        }

        /// <summary>1234 gives 0x1234.</summary>
        public static uint UInt32ToBinaryCodedDecimal(uint number)
        {
            uint ret = 0;
            // Only eight digits fit in 32 bits: 123456789 gives 0x23456789, dropping the leading
            // 1; 0 gives 0.
            for (var i = 0; number != 0 && i < 32; i += 4, number /= 10)
                ret |= (number % 10) << i;
            return ret;
        }
    }
}
