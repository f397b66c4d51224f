using System.Collections;
using System.Linq;

namespace Dradedor.Core.Hardware.Processors.Banks
{
    /// <summary>
    /// A compound bank - combines multiple other banks or other compound banks to form one
    /// logical bank
    /// </summary>
    public class CompoundBank : IBank
    {
        /// <summary>
        /// Order is significant: the first bank supplies bit 0 onward.
        /// </summary>
        private readonly IBank[] banks;

        /// <summary>
        /// Constructs a compound bank from other banks or compound banks
        /// </summary>
        /// <param name="banks">The banks that constitute this compound bank</param>
        public CompoundBank(params IBank[] banks)
        {
            // The array is kept as passed, not copied, so later changes to it change this bank's
            // layout.
            this.banks = banks;
        }

        /// <summary>
        /// Gets the bits of this compound bank in a <see cref="BitArray"/>
        /// </summary>
        /// <returns>The bits of this compound bank in a <see cref="BitArray"/></returns>
        public BitArray GetBits()
        {
            // Bank bits are laid end to end. For example, banks of 3 and 5 bits fill bits 0–2 and
            // 3–7.
            var bits = new BitArray(SizeInBits());
            int start = 0;
            foreach (var bank in banks)
            {
                Bank.Overwrite(bits, bank.GetBits(), start);
                start += bank.SizeInBits();
            }
            return bits;
        }

        /// <summary>
        /// Sets the bits of this compound bank from a <see cref="BitArray"/>
        /// </summary>
        /// <param name="value">The bits to set this compound bank to</param>
        public void SetBits(BitArray value)
        {
            if (value.Length != SizeInBits())
            {
                throw new System.ArgumentException($"Parameter 'value' is not the correct length ({value.Length}) for this compound field (width {SizeInBits()})");
            }
            int offset = 0;
            foreach (var bank in banks)
            {
                // Each part is written through its own SetBits, so a part applies its own rules.
                bank.SetBits(Bank.Subset(value, offset, bank.SizeInBits()));
                offset += bank.SizeInBits();
            }
        }

        /// <summary>
        /// Gets a subset of the bits of this compound bank in a <see cref="BitArray"/>
        /// </summary>
        /// <param name="start">The zero based bit index in this compound bank to start with</param>
        /// <param name="length">The length of bits to get</param>
        public BitArray GetBitsInRange(int start, int length)
        {
            // Builds the whole image and then slices it. Range errors come from Subset.
            var bits = GetBits();
            return Bank.Subset(bits, start, length);
        }

        /// <summary>
        ///  Sets a subset of the bits of this compound bank from a <see cref="BitArray"/>
        /// </summary>
        /// <param name="start">The zero based bit index in this compound bank to start at</param>
        /// <param name="value">The bits to set this compound bank to</param>        
        public void SetBitsInRange(int start, BitArray value)
        {
            // Read-modify-write of the whole image. Every part is rewritten, including those
            // outside the range.
            var bits = GetBits();
            Bank.Overwrite(bits, value, start);
            SetBits(bits);
        }

        /// <summary>
        /// Gets the size of this compound bank in bits
        /// </summary>
        /// <returns>The size of this compound bank in bits</returns>
        public int SizeInBits()
        {
            var size = 0;
            foreach (IBank b in banks)
            {
                size += b.SizeInBits();
            }
            return size;
        }
    }
}
