using System;
using System.Collections;
using System.Linq;

using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors.Banks
{
    /// <summary>
    /// Provides a bank made of multiple bits all representing a single True / False value
    /// </summary>
    public class RedundantBitBank : IBank
    {
        /// <summary>
        /// The inner bank stores numBits copies of the value, but this bank exposes them as one
        /// bit.
        /// </summary>
        private readonly Bank bank;

        /// <summary>
        /// Construct a redundant bit bank using a size, value and parent bank
        /// </summary>
        /// <param name="parent">The desired parent bank</param>
        /// <param name="numBits">The number of bits to store the True / False value</param>
        /// <param name="value">The intial value of the redundant bits, shows True / False</param>
        public RedundantBitBank(Bank parent, int numBits, bool value = false)
        {
            // Reserves numBits in the parent at the parent's current end.
            bank = new Bank(parent, numBits);

            // All copies start equal, so reading back gives the initial value.
            var initialBits = new BitArray(numBits, value);
            bank.SetBits(initialBits);
        }

        /// <summary>
        /// Construct a redundant bit bank using a parent bank
        /// </summary>
        public RedundantBitBank(Bank bank)
        {
            this.bank = bank;
        }

        /// <summary>
        /// Returns a single bit in an BitArray representing either True (1) or False (0)
        /// </summary>
        /// <returns></returns>
        public BitArray GetBits()
        {
            var bits = new BitArray(1)
            {
                [0] = ByteUtility.RedundantBitBlockToBit(bank.GetBits())
            };
            return bits;
        }

        /// <summary>
        /// Sets the value of the redundant bit bank
        /// </summary>
        /// <param name="value">It is expected that lenght of the BitArray will be 1 since this bank holds a single value</param>
        public void SetBits(BitArray value)
        {
            if (value.Length != 1)
            {
                throw new ArgumentException($"Parameter 'value' is not the correct length ({value.Length}) for this bank (size {SizeInBits()})", nameof(value));
            }
            // Writes the value into every copy, so any disagreement among the copies is cleared.
            var bits = new BitArray(bank.SizeInBits(), value.Get(0));
            bank.SetBits(bits);
        }

        /// <summary>
        /// Returns the bits from this bank given a range of values within the bank. 
        /// Note this will be slow as it effectively outputs the single stored True / False value - this is not likely to be useful
        /// </summary>
        /// <param name="start">The start bit in the bank in which to begin reading</param>
        /// <param name="length">The number of bits to return</param>
        public BitArray GetBitsInRange(int start, int length)
        {
            var bits = GetBits();
            return Bank.Subset(bits, start, length);
        }

        /// <summary>
        /// Changes the bits in this bank given a range of values within the bank. 
        /// Note this will be slow as it effectively sets the single stored True / False value - this is not likely to be useful
        /// </summary>
        /// <param name="start"></param>
        /// <param name="value"></param>
        public void SetBitsInRange(int start, BitArray value)
        {
            // Only start 0 with a one-bit value fits. Anything else throws from Overwrite or
            // SetBits.
            var bits = GetBits();
            Bank.Overwrite(bits, value, start);
            SetBits(bits);
        }

        /// <summary>
        /// Returns the total number of bits used by this bank; in this case 1 - a True / False value
        /// </summary>
        /// <returns></returns>
        public int SizeInBits()
        {
            // The logical size is 1 regardless of how many physical bits are stored. A
            // CompoundBank that contains this bank therefore counts 1 for it.
            return 1;
        }
    }
}
