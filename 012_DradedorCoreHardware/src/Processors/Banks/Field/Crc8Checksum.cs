/*
 * 8-bit checksum field over a Crc8 hash with the given polynomial and initial value. Input is
 * serialised high bit first, and the byte-aligned result is stored MSB first.
 */
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors.Banks.Field
{
    public class Crc8Checksum : ChecksumField
    {
        public Crc8Checksum(
            Bank parent,
            int byteOffsetIntoParentToStartHash,
            int byteLengthOfHashInput,
            byte polynomial = 0x7,
            byte initialCrc = 0x00)
            : base(parent, new Crc8(polynomial, initialCrc, true, false), 8, byteOffsetIntoParentToStartHash, byteLengthOfHashInput, true, true)
        {
        }
    }
}
