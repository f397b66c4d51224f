/*
 * Presents a block of numBits positions in the shared bank buffer as one logical bit. Reads
 * collapse the block to a single bit through ByteUtility.RedundantBitBlockToBit, and writes copy
 * one bit into every position. SizeInBits therefore reports 1, so a CompoundBank counts this bank
 * as one bit even though it occupies numBits positions in the buffer.
 */
using System;
using System.Collections;
using Dradedor.Legacy.SignalProcessing.Asp2.Utility;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Banks
{
    /// <summary>
    /// Implements a bank in which all the bits are the redundant names for the same bit. The single bit inside the bank has several names.
    /// </summary>
    public class RedundantBitBank : IBank
    {
        private readonly Bank bank;

        public RedundantBitBank(Bank parent, int numBits, bool value = false)
        {
            // The new child is placed right after the bits the parent already holds, shares the
            // root buffer, and grows the parent and every ancestor by numBits.
            bank = new Bank(parent, numBits);

            var defaultValue = new BitArray(numBits, value);
            // This overwrites whatever the shared buffer held at these positions, so all copies
            // start out equal to value.
            bank.SetBits(defaultValue);
        }

        public RedundantBitBank(Bank bank)
        {
            this.bank = bank;
        }

        public BitArray GetBits()
        {
            return new BitArray(1)
            {
                [0] = ByteUtility.RedundantBitBlockToBit(bank.GetBits())
            };
        }

        public void SetBits(BitArray value)
        {
            if (value.Length != 1)
            {
                throw new ArgumentException("Parameter 'value' is not the correct length (" + value.Length + ") for this bank (size " + SizeInBits() + ")", "value");
            }
            // Replicates the single bit; for example, true on a 4-bit block writes 1111.
            BitArray newArray = new BitArray(bank.SizeInBits(), value.Get(0));
            bank.SetBits(newArray);
        }

        public BitArray GetBitsInRange(int start, int length)
        {
            var bits = GetBits();
            return Bank.Subset(bits, start, length);
        }

        /// <summary>
        /// Only start 0 with a 1-bit value fits the 1-bit view. The result goes back through
        /// SetBits, which refills the whole block.
        /// </summary>
        public void SetBitsInRange(int start, BitArray value)
        {
            var bits = GetBits();
            Bank.Overwrite(bits, value, start);
            SetBits(bits);
        }

        public int SizeInBits()
        {
            return 1;
        }
    }
}
