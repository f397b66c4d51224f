/*
 * Reads and writes a bank's bits as a two's-complement signed integer as wide as the bank,
 * converting bit order on each access. Set rejects values that do not fit the width, and Get
 * sign-extends the stored pattern to a full long.
 */
using System;
using System.Collections;

namespace Dradedor.Core.Hardware.Processors.Banks.Interpreter
{
    /// <summary>
    /// Allow bank content to be read and written in a long (signed integer) form
    /// </summary>
    public class SignedLongFieldInterpreter : NumberInterpreterBase
    {
        public SignedLongFieldInterpreter(IBank bank, bool msbFirst = true) : base(bank, msbFirst) { }

        public void Set(long value)
        {
            long negationBitsMask = NegationBitsMask();
            // A value fits only if the masked bits are all zero or all one. For example, in an
            // 8-bit field -1 and 127 pass, but 200 fails.
            if ((value & negationBitsMask) == 0 || (value & negationBitsMask) == negationBitsMask)
            {
                BitArray bits = Bank.UlongToBitArray((ulong)value, bank.SizeInBits());
                bits = ToImageBitOrder(bits);
                bank.SetBits(bits);
                return;
            }
            throw new ArgumentException("Out of range value '" + value + " 'passed to signed long field");
        }

        public long Get()
        {
            BitArray bits = bank.GetBits();
            bits = ToLocalBitOrder(bits);
            // The last bit is taken as the field's sign.
            bool isNegative = bits[bits.Length - 1];

            long result = (long)Bank.BitArrayToUlong(bits, bits.Length);

            if (isNegative)
            {
                // Sign-extends the value, so an 8-bit 0xFF becomes -1.
                result = result | NegationBitsMask();
            }
            return result;
        }

        private long NegationBitsMask()
        {
            int numBits = bank.SizeInBits();
            if (numBits > 64)
            {
                throw new ArgumentException("Illegal field width '" + numBits + "' for unsigned int field");
            }
            else if (numBits == 64)
            {
                // A 64-bit field has no bits above it, so the mask is empty.
                return 0;
            }
            else
            {
                // The arithmetic shift fills from the top, so 8 bits gives bits 7 through 63 set.
                return ((long)long.MinValue) >> (64 - numBits);
            }
        }
    }
}
