/*
 * 16-bit checksum field over a Crc16Ccitt hash built from the given polynomial and initial value.
 * Input is serialised high bit first and stored MSB first, and the width is byte-aligned, so no
 * hash bits are trimmed.
 */
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors.Banks.Field
{
    public class Crc16CcittChecksum : ChecksumField
    {
        public Crc16CcittChecksum(
            Bank parent,
            int byteOffsetIntoParentToStartHash,
            int byteLengthOfHashInput,
            int polynomial = 4129,
            int initialCrc = 57572)
            : base(parent, new Crc16Ccitt(polynomial, initialCrc, true, true), 16, byteOffsetIntoParentToStartHash, byteLengthOfHashInput, true, true)
        {
        }
    }
}
