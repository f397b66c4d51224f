/*
 * A 4-bit checksum field over a byte span of its parent, computed by Crc4. Because 4 is not a
 * whole byte, ChecksumField keeps a 4-bit window of the hash.
 */
using Dradedor.SignalProcessing.Asp2;
using Dradedor.SignalProcessing.Asp2.Utility;

namespace Dradedor.SignalProcessing.Asp2.Banks.Field
{
    public class Crc4Checksum : ChecksumField
    {
        public Crc4Checksum(Bank parent, int byteOffsetIntoParentToStartHash, int byteLengthOfHashInput, int polynomial = 3, int initialCrc = 5, bool autoReverse = true)
            : base(parent, new Crc4((byte)polynomial, initialCrc, autoReverse), 4, byteOffsetIntoParentToStartHash, byteLengthOfHashInput)
        { }
    }
}
