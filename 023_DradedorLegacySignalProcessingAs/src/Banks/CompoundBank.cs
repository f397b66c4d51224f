using System;
using System.Collections;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Banks
{
	/// <summary>
	/// Compound bank. This is a collection of banks that are read and written together as one block of bits.
	/// </summary>
	public class CompoundBank : IBank
	{
	    /// <summary>
	    /// The member banks in the order that defines the bit layout; they keep their own buffers
	    /// and positions.
	    /// </summary>
	    private readonly IBank[] banks;

        /// <summary>
        /// The constructor takes an array of IBanks (already defined in memory) so that setting a value
        /// sets multiple IBanks at once.
        /// </summary>
	    public CompoundBank(params IBank[] banks)
        {
            this.banks = banks;
        }

        /// <summary>
        /// Gets a compound of all the bits in the banks passed to this compound bank at construction.
        /// The order of the bits is the same as the order of banks
        /// passed into the constructor.
        /// </summary>
        /// <returns>All the bits in all the strands of this compound bank.</returns>
        public BitArray GetBits()
        {
            // The first bank fills the lowest positions, and each next bank follows directly after
            // it.
            var bits = new BitArray(SizeInBits());
            int offset = 0;
            foreach (var bank in banks)
            {
                Bank.Overwrite(bits, bank.GetBits(), offset);
                offset += bank.SizeInBits();
            }
            return bits;
        }

        /// <summary>
        /// Sets the banks that compose this compound bank
        /// </summary>
        /// <param name="value">A bit array which must exactly match the number of bits in all of the componsed banks.</param>
        public void SetBits(BitArray value)
        {
            if (value.Length != SizeInBits())
            {
                throw new ArgumentException("Parameter 'value' is not the correct length (" + value.Length + ") for this compound field (width " + SizeInBits() + ")");
            }
            int offset = 0;
            foreach (var bank in banks)
            {
                // Each member gets its own slice, taken in the same order used by GetBits.
                bank.SetBits(Bank.Subset(value, offset, bank.SizeInBits()));
                offset += bank.SizeInBits();
            }
        }

        /// <summary>
        /// Gets a subset of the bits in this compound bank
        /// </summary>
        /// <param name="start">The position of the bank to start the subset from</param>
        /// <param name="length">The length of the bank subset</param>
        public BitArray GetBitsInRange(int start, int length)
        {
            // Builds the whole compound and slices it; start and length are not checked against
            // the size here.
            BitArray bits = GetBits();
            return Bank.Subset(bits, start, length);
        }

        public void SetBitsInRange(int start, BitArray value)
        {
            // Read-modify-write of the whole compound, so every member bank is rewritten, not only
            // those in range.
            BitArray bits = GetBits();
            Bank.Overwrite(bits, value, start);
            SetBits(bits);
        }
			
		/// <summary>
		/// Recomputed on each call from the members' current sizes.
		/// </summary>
		public int SizeInBits()
		{
			int size = 0;
            foreach (var bank in banks)
            {
                size += bank.SizeInBits();
            }
			return size;
		}
	}
}
