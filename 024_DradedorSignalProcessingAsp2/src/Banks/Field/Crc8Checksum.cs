/*
 * An 8-bit checksum field over a byte span of its parent, hashed by Utility.Crc8. All other
 * ChecksumField options keep their defaults.
 */
using Dradedor.SignalProcessing.Asp2;
using Dradedor.SignalProcessing.Asp2.Utility;

namespace Dradedor.SignalProcessing.Asp2.Banks.Field
{
    public class Crc8Checksum : ChecksumField
    {
        public Crc8Checksum(Bank parent, int byteOffsetIntoParentToStartHash, int byteLengthOfHashInput, byte polynomial = 7, byte initialCrc = 0)
            : base(parent, new Utility.Crc8(polynomial, initialCrc, true), 8, byteOffsetIntoParentToStartHash, byteLengthOfHashInput)
        { }
    }
}
