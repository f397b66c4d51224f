/*
 * Reads and writes two's-complement integers as wide as the bank, limited to [MinimumValue,
 * MaximumValue] within what that width can hold. Set writes the value's bit pattern, and Get
 * sign-extends it back to a 32-bit int.
 */
using System;

namespace Dradedor.SignalProcessing.Asp2.Banks.Interpreter
{
    public class SignedIntFieldInterpreter : NumberInterpreterBase
    {
        public readonly int MinimumValue;
        public readonly int MaximumValue;

        public SignedIntFieldInterpreter(IBank bank, int min, int max, bool msbFirst = true) : base(bank, msbFirst)
        {
            if (min > max)
                throw new ArgumentException(
                    $"SignedIntFieldInterpreter constructor - supplied minimum value '{min}' is greater than supplied maximum value '{max}'!");
            if (min < MinSignedNbit(bank.SizeInBits()))
                throw new ArgumentException(
                    $"SignedIntFieldInterpreter constructor - supplied minimum value '{min}' is out of range!");
            if (max > MaxSignedNbit(bank.SizeInBits()))
                throw new ArgumentException(
                    $"SignedIntFieldInterpreter constructor - supplied maximum value '{max}' is out of range!");

            MinimumValue = min;
            MaximumValue = max;
        }

        public SignedIntFieldInterpreter(IBank bank, bool msbFirst = true) : this(bank, MinSignedNbit(bank.SizeInBits()),
            MaxSignedNbit(bank.SizeInBits()), msbFirst)
        {
        }

        /// <summary>
        /// For n bits the range is -2^(n-1) to 2^(n-1) - 1: n = 4 gives -8 to 7. For n = 32, 1
        /// &lt;&lt; 31 is int.MinValue, so the range becomes int.MinValue to int.MaxValue.
        /// </summary>
        internal static int MinSignedNbit(int n)
        {
            return -(1 << (n - 1));
        }

        internal static int MaxSignedNbit(int n)
        {
            return (1 << (n - 1)) - 1;
        }

        public void Set(int value)
        {
            if (value < MinimumValue || value > MaximumValue)
            {
                throw new ArgumentException(
                    $"Out of range value '{value}' passed to signed int field. Range: [{MinimumValue}, {MaximumValue}]");
            }

            // Casting to uint keeps the two's-complement pattern of a negative value.
            var bits = Bank.UintToBitArray((uint) value, bank.SizeInBits());
            bits = ToImageBitOrder(bits);
            bank.SetBits(bits);
        }

        public int Get()
        {
            var bits = bank.GetBits();
            bits = ToLocalBitOrder(bits);

            // After conversion to local order, the last bit is taken as the sign.
            var negative = bits[bits.Length - 1];
            var result = (int) Bank.BitArrayToUint(bits, bits.Length);

            if (negative)
            {
                result |= UnusedBitsMask();
            }

            return result;
        }

        /// <summary>
        /// Returns a mask with every bit above the field width set, used for sign extension. For 4
        /// bits, 1 &lt;&lt; 31 is 0x80000000, and an arithmetic shift right by 32 - 4 - 1 = 27
        /// gives 0xFFFFFFF0. OR-ing that into 1101 (13) yields -3.
        /// </summary>
        private int UnusedBitsMask()
        {
            var numBits = bank.SizeInBits();
            if (numBits > 32)
            {
                throw new ArgumentException($"Illegal field width '{numBits}' for signed int field");
            }

            // A 32-bit value already carries its sign bit in bit 31, so no extension is needed.
            if (numBits == 32)
            {
                return 0;
            }

            var msb = 1;
            return msb << 31 >> (32 - numBits - 1);
        }
    }
}
