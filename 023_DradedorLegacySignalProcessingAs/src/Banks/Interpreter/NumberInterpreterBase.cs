/*
 * Shared base for interpreters that hold a bank reference and convert bit order between the bank
 * image and local values. With msbFirst set, BitArrays are reversed end to end and bytes are
 * bit-reversed within each byte. Otherwise values pass through unchanged.
 */
using System;
using System.Collections;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Banks.Interpreter
{
    public abstract class NumberInterpreterBase
    {
        protected IBank bank;
        /// <summary>
        /// Fixed at construction; every conversion below tests it.
        /// </summary>
        private readonly bool msbFirst;

        protected NumberInterpreterBase(IBank bank, bool msbFirst)
        {
            this.msbFirst = msbFirst;
            this.bank = bank;
        }

        protected BitArray ToImageBitOrder(BitArray bits)
        {
            return msbFirst ? Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.Reverse(bits) : bits;
        }

        /// <summary>
        /// Reversal is its own inverse, so the conversion back to local order reuses the
        /// image-order conversion.
        /// </summary>
        protected BitArray ToLocalBitOrder(BitArray bits)
        {
            return ToImageBitOrder(bits);
        }

        protected byte ToImageBitOrder(byte value)
        {
            return msbFirst ? Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.ReverseBitsInByte(value) : value;
        }

        protected byte ToLocalBitOrder(byte value)
        {
            return msbFirst ? Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.ReverseBitsInByte(value) : value;
        }

        protected byte[] ToImageBitOrder(byte[] value)
        {
            return msbFirst ? Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.ReverseBitsInBytes(value) : value;
        }

        protected byte[] ToLocalBitOrder(byte[] value)
        {
            return msbFirst ? Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.ReverseBitsInBytes(value) : value;
        }

        public IBank GetBank()
        {
            return bank;
        }
    }
}
