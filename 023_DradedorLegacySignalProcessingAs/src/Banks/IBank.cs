/*
 * Bit-level contract that interpreters read and write through: total size, whole-bank access and
 * ranged access.
 */
using System.Collections;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Banks
{
    public interface IBank
    {
        int SizeInBits();
        BitArray GetBits();
        void SetBits(BitArray value);

        BitArray GetBitsInRange(int start, int length);
        void SetBitsInRange(int start, BitArray value);
    }
}
