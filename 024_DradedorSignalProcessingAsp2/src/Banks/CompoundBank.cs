using System;
using System.Collections;
using System.Linq;

namespace Dradedor.SignalProcessing.Asp2.Banks
{
    /// <summary>
    /// Views several banks as one: the first bank fills the lowest positions, each next one follows it.
    /// </summary>
    public class CompoundBank : IBank
    {
        private readonly IBank[] banks;

        public CompoundBank(params IBank[] banks)
        {
            this.banks = banks;
        }

        public int SizeInBits()
        {
            // With no banks the size is 0, and GetBits then returns an empty array.
            return banks.Sum(b => b.SizeInBits());
        }

        public BitArray GetBits()
        {
            var bits = new BitArray(SizeInBits());
            var offset = 0;
            foreach (var bank in banks)
            {
                // Each bank starts where the previous one ends, so banks of 4 and 8 bits fill bits
                // 0-3 and 4-11.
                Bank.Overwrite(bits, bank.GetBits(), offset);
                offset += bank.SizeInBits();
            }
            return bits;
        }

        public void SetBits(BitArray value)
        {
            if (value.Length != SizeInBits())
                throw new ArgumentException("Parameter 'value' is not the correct length (" + value.Length + ") for this compound field (width " + SizeInBits() + ")");
            var offset = 0;
            foreach (var bank in banks)
            {
                bank.SetBits(Bank.Subset(value, offset, bank.SizeInBits()));
                offset += bank.SizeInBits();
            }
        }

        public BitArray GetBitsInRange(int start, int length)
        {
            return Bank.Subset(GetBits(), start, length);
        }

        public void SetBitsInRange(int start, BitArray value)
        {
            // The whole view is read, patched and written back, so every bank receives SetBits,
            // even banks outside the range.
            var bits = GetBits();
            Bank.Overwrite(bits, value, start);
            SetBits(bits);
        }
    }
}
