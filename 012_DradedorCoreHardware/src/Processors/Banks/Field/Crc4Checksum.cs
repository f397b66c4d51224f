/*
 * 4-bit checksum field over a Crc4 hash. Because 4 is not a multiple of 8, ChecksumField keeps
 * only four hash bits, taken at offset length minus 4 since storage is MSB first.
 */
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors.Banks.Field
{
    public class Crc4Checksum : ChecksumField
    {
        public Crc4Checksum(
            Bank parent,
            int byteOffsetIntoParentToStartHash,
            int byteLengthOfHashInput,
            int polynomial = 3,
            int initialCrc = 5,
            bool autoReverse = true)
            : base(parent, new Crc4(polynomial, initialCrc, autoReverse), 4, byteOffsetIntoParentToStartHash, byteLengthOfHashInput, true, true)
        {
        }
    }
}
