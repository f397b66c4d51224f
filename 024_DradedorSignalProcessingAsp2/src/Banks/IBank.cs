/*
 * The bit-level access interpreters need from a bank: total width, all bits, and bits at a given
 * start position.
 */
using System.Collections;

namespace Dradedor.SignalProcessing.Asp2.Banks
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
