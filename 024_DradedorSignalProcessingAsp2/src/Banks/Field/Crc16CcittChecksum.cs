/*
 * A 16-bit checksum field that hashes a byte span of its parent with Crc16Ccitt, using the given
 * polynomial and initial value (defaults 4129 and 57572).
 */
using Dradedor.SignalProcessing.Asp2.Utility;

namespace Dradedor.SignalProcessing.Asp2.Banks.Field
{
    public class Crc16CcittChecksum : ChecksumField
    {
        public Crc16CcittChecksum(Bank parent, int byteOffsetIntoParentToStartHash, int byteLengthOfHashInput, int polynomial = 4129, int initialCrc = 57572)
            : base(parent, new Crc16Ccitt(polynomial, initialCrc, true, true), 16, byteOffsetIntoParentToStartHash, byteLengthOfHashInput)
        { }
    }
}
