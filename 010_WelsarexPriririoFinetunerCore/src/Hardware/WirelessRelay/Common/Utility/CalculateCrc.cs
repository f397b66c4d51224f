/*
 * Computes a bitwise, most-significant-bit-first CRC-16 with a caller-chosen polynomial and start
 * value, with no reflection and no final XOR. Empty input returns the start value.
 */
using System.Collections.Generic;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Utility
{
    public static class CalculateCrc
    {
        public static ushort Crc16Ccitt(IEnumerable<byte> inputData, ushort poly, ushort offset)
        {
            ushort crc = offset;

            foreach (var data in inputData)
            {
                // Each byte enters the high half of the register before the eight shift steps.
                crc ^= (ushort) (data << 8);

                for (var i = 0; i < 8; i += 1)
                {
                    crc = (crc & 0x8000) > 0 ? (ushort) ((crc << 1) ^ poly) : (ushort) (crc << 1);
                }
            }

            return crc;
        }
    }
}
