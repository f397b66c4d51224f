/*
 * Base for interpreters that convert values to and from the bits of a bank. It keeps the bank and
 * an msbFirst flag. Each bit-order helper reverses its input through Bank when msbFirst is set and
 * otherwise returns it unchanged.
 */
using System;
using System.Collections;

namespace Dradedor.Core.Hardware.Processors.Banks.Interpreter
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

        /// <summary>
        /// Both directions call the same reversal, so a value set via ToImageBitOrder reads back
        /// via ToLocalBitOrder only because applying it twice restores the input.
        /// </summary>
        protected BitArray ToImageBitOrder(BitArray bits)
        {
            // When msbFirst is false, the same instance is returned, not a copy.
            return msbFirst ? Bank.Reverse(bits) : bits;
        }

        protected BitArray ToLocalBitOrder(BitArray bits)
        {
            return msbFirst ? Bank.Reverse(bits) : bits;
        }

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
