/*
 * Bit-level contract for a bank: its size in bits, whole-value get and set, and get and set of a
 * range starting at an index.
 */
using System.Collections;
using System.Diagnostics.Contracts;

namespace Dradedor.Core.Hardware.Processors.Banks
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
