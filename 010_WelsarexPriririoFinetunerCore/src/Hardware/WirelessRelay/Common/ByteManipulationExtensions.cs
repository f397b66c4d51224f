/*
 * Reads and changes single bits of a byte, indexed 0 (least significant) to 7, and any other index
 * throws. The byte is passed by value, so the set and clear methods return a new byte and leave
 * the caller's variable unchanged.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common
{
    public static class ByteManipulationExtensions
    {
        public static byte SetBit(this byte b, int index)
        {
            ValidateIndex(index);
            return (b |= (byte) (1 << (index & 7)));
        }

        public static byte ClearBit(this byte b, int index)
        {
            ValidateIndex(index);
            return (b &= (byte) ~(1 << (index & 7)));
        }

        public static byte SetBitValue(this byte b, int index, bool bitValue)
        {
            if (bitValue) return b.SetBit(index);
            return b.ClearBit(index);
        }


        public static bool GetBitValue(this byte b, int index)
        {
            ValidateIndex(index);

            byte value = (byte) (1 << (index & 7));
            b &= value;
            // Masks the bit and shifts it back to position 0: index 6 on 0x40 gives 0x40, then 1,
            // so the result is true.
            return (b >> (index & 7)) == 1;
        }

        private static void ValidateIndex(int index)
        {
            if (index < 0 || index > 7)
                throw new ArgumentOutOfRangeException("Index 0-7");
        }
    }
}
