/*
 * Shared base for the interpreters. It holds the bank they read and write and an msbFirst flag
 * that decides whether bits are reversed between a local value and the bank image.
 */
using System;
using System.Collections;

namespace Dradedor.SignalProcessing.Asp2.Banks.Interpreter
{
    public abstract class NumberInterpreterBase
    {
        protected IBank bank;
        private readonly bool msbFirst;

        protected NumberInterpreterBase(IBank bank, bool msbFirst)
        {
            this.msbFirst = msbFirst;
            this.bank = bank;
        }

        protected BitArray ToImageBitOrder(BitArray bits)
        {
            return msbFirst ? Bank.Reverse(bits) : bits;
        }

        /// <summary>
        /// Reversing is its own inverse, so converting back runs the same operation.
        /// </summary>
        protected BitArray ToLocalBitOrder(BitArray bits)
        {
            return ToImageBitOrder(bits);
        }

        /// <summary>
        /// With msbFirst the byte goes through Bank.ReverseBitsInByte; otherwise it is returned
        /// unchanged.
        /// </summary>
        protected byte ToImageBitOrder(byte value)
        {
            return msbFirst ? Bank.ReverseBitsInByte(value) : value;
        }

        protected byte ToLocalBitOrder(byte value)
        {
            return msbFirst ? Bank.ReverseBitsInByte(value) : value;
        }

        protected byte[] ToImageBitOrder(byte[] value)
        {
            return msbFirst ? Bank.ReverseBitsInBytes(value) : value;
        }

        protected byte[] ToLocalBitOrder(byte[] value)
        {
            return msbFirst ? Bank.ReverseBitsInBytes(value) : value;
        }

        public IBank GetBank()
        {
            return bank;
        }
    }
}
