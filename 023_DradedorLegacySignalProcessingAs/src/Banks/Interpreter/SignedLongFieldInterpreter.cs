/*
 * Encodes and decodes two's-complement integers of up to 64 bits in a bank. It keeps no range of
 * its own, accepts any value the width can represent, and sign-extends on Get.
 */
using System;
using System.Collections;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Banks.Interpreter
{
    public class SignedLongFieldInterpreter : NumberInterpreterBase
    {

        public SignedLongFieldInterpreter(IBank bank, bool msbFirst = true) : base(bank, msbFirst)
        {
        }

        public void Set(long value)
        {
            long mask1 = NegationBitsMask();
            // The value fits when the masked bits, sign bit included, are all 0 or all 1. With 8
            // bits, 127 and -128 pass and 128 fails.
            if ((value & mask1) == 0 || ((value & mask1) == mask1))
            {
                BitArray bits = Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.UlongToBitArray((ulong) value, bank.SizeInBits());
                bits = ToImageBitOrder(bits);
                bank.SetBits(bits);               
            }
            else
            {
                throw new ArgumentException("Out of range value '" + value + " 'passed to signed long field");
            }
        }

        public long Get()
        {
            BitArray bits = bank.GetBits();
            bits = ToLocalBitOrder(bits);
            bool isSigned = bits[bits.Length - 1];
            long value = (long)Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.BitArrayToUlong(bits, bits.Length);
            if (isSigned)
            {
                value |= NegationBitsMask();
            }
            return value;
        }

        private long NegationBitsMask()
        {
            int sizeInBits = bank.SizeInBits();
            if (sizeInBits > 64)
            {
                throw new ArgumentException("Illegal field width '" + sizeInBits + "' for unsigned int field");
            }
            if (sizeInBits == 64)
            {
                return 0;
            }
            // The mask covers the field's top bit and every bit above it; for 8 bits,
            // long.MinValue >> 56 is 0xFFFFFFFFFFFFFF80.
            return (long.MinValue >> (64 - sizeInBits));
        }
    }
}
