/*
 * Encodes and decodes two's-complement integers in a bank of up to 32 bits. It enforces a [min,
 * max] range, fixed at construction, that must lie within the signed range of the width. Get
 * sign-extends by OR-ing a mask over the bits above the field when the top bit is set.
 */
using System;
using System.Collections;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Banks.Interpreter
{
    public class SignedIntFieldInterpreter : NumberInterpreterBase
    {
        public readonly int MinimumValue;
        public readonly int MaximumValue;


        public SignedIntFieldInterpreter(IBank bank, int min, int max, bool msbFirst = true) : base(bank, msbFirst)
        {
            if (min > max)
                throw new ArgumentException(
                    $"UnsignedIntFieldInterpreter constructor - supplied minimum value '{min}' is greater than supplied maximum value '{max}'!");
            if (min < MinSignedNbit(bank.SizeInBits()))
                throw new ArgumentException(
                    $"UnsignedIntFieldInterpreter constructor - supplied minimum value '{min}' is out of range!");
            if (max > MaxSignedNbit(bank.SizeInBits()))
                throw new ArgumentException(
                    $"UnsignedIntFieldInterpreter constructor - supplied maximum value '{max}' is out of range!");
            MinimumValue = min;
            MaximumValue = max;
        }

        public SignedIntFieldInterpreter(IBank bank, bool msbFirst = true) : this(bank, MinSignedNbit(bank.SizeInBits()), MaxSignedNbit(bank.SizeInBits()), msbFirst)
        {
        }

        /// <summary>
        /// For n = 8, -(1 &lt;&lt; 7) = -128. At n = 32 the shift yields int.MinValue, which
        /// unchecked negation leaves unchanged.
        /// </summary>
        internal static int MinSignedNbit(int n)
        {
            return -(1 << (n - 1));
        }

        /// <summary>
        /// For n = 8, (1 &lt;&lt; 7) - 1 = 127. At n = 32, unchecked wrap-around turns int.MinValue
        /// - 1 into int.MaxValue.
        /// </summary>
        internal static int MaxSignedNbit(int n)
        {
            return (1 << (n - 1)) - 1;
        }

        public void Set(int value)
        {
            if (value < MinimumValue || value > MaximumValue)
            {
                throw new ArgumentException($"Out of range value '{value}' passed to signed int field. Range: [{MinimumValue}, {MaximumValue}]");
            }
            // The cast to uint keeps a negative value's two's-complement pattern, which is handed
            // to UintToBitArray with the field width.
            BitArray bits = Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.UintToBitArray((uint) value, bank.SizeInBits());
            bits = ToImageBitOrder(bits);
            bank.SetBits(bits);
        }

        public int Get()
        {
            BitArray bits = bank.GetBits();
            bits = ToLocalBitOrder(bits);
            // After the switch to local order, the last bit is the sign bit.
            bool isSigned = bits[bits.Length - 1];
            int value = (int) Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.BitArrayToUint(bits, bits.Length);
            if (isSigned)
            {
                value |= UnusedBitsMask();
            }
            return value;
        }

        private int UnusedBitsMask()
        {
            int sizeInBits = bank.SizeInBits();
            if (sizeInBits > 32)
            {
                throw new ArgumentException($"Illegal field width '{sizeInBits}' for unsigned int field");
            }
            if (sizeInBits == 32)
            {
                return 0;
            }
            // For an 8-bit field, int.MinValue >> 23 is 0xFFFFFF00, so a stored 254 with its sign
            // bit set becomes 254 | 0xFFFFFF00 = -2. A 32-bit field needs no extension, so its
            // mask is 0.
            return int.MinValue >> (32 - sizeInBits - 0x1);
        }
    }
}
