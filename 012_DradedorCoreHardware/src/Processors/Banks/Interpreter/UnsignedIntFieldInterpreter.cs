/*
 * Converts between a non-negative int and a bank narrower than 32 bits. The constructor enforces 0
 * <= min <= max <= 2^n - 1. Set range-checks and writes the low bits in image order, and Get reads
 * them back in local order with no sign extension, so 4 bits 1101 read as 13.
 */
using System;

namespace Dradedor.Core.Hardware.Processors.Banks.Interpreter
{
    public class UnsignedIntFieldInterpreter : NumberInterpreterBase
    {
        public readonly int MinimumValue;

        public readonly int MaximumValue;

        public UnsignedIntFieldInterpreter(IBank bank, int min, int max, bool msbFirst = true)
            : base(bank, msbFirst)
        {
            if (min > max)
            {
                throw new ArgumentException(string.Format("UnsignedIntFieldInterpreter constructor - supplied minimum value '{0}' is greater than supplied maximum value '{1}'!", min, max));
            }

            if (min < 0)
            {
                throw new ArgumentException(string.Format("UnsignedIntFieldInterpreter constructor - supplied minimum value '{0}' is out of range!", min));
            }

            // For a 4-bit bank the maximum may be at most 15.
            if (max > MaxUnsignedNbit(bank.SizeInBits()))
            {
                throw new ArgumentException(string.Format("UnsignedIntFieldInterpreter constructor - supplied maximum value '{0}' is out of range!", max));
            }

            this.MinimumValue = min;
            this.MaximumValue = max;
        }

        public UnsignedIntFieldInterpreter(IBank bank, bool msbFirst = true)
            : this(bank, 0, MaxUnsignedNbit(bank.SizeInBits()), msbFirst)
        {
        }

        /// <summary>
        /// n = 4 gives 15, and n = 31 gives int.MaxValue. Shift counts are masked to 5 bits, so n =
        /// 32 would give 0, which UnsignedIntField avoids by rejecting 32.
        /// </summary>
        internal static int MaxUnsignedNbit(int n)
        {
            return (1 << n) - 1;
        }

        public void Set(int value)
        {
            if (value < MinimumValue || value > MaximumValue)
            {
                throw new ArgumentException(string.Format("Out of range value '{0}' passed to unsigned int field. Range: [{1}, {2}]", value, MinimumValue, MaximumValue));
            }

            // min is never negative, so the checked value passes through the uint cast unchanged.
            var bits = Bank.UintToBitArray((uint)value, bank.SizeInBits());
            bits = ToImageBitOrder(bits);
            bank.SetBits(bits);
        }

        public int Get()
        {
            var bits = bank.GetBits();
            bits = ToLocalBitOrder(bits);
            var resultValue = Bank.BitArrayToUint(bits, bits.Length);    // make sure unused bits are set to 0
            return (int)resultValue;
        }

        private int UnusedBitsMask()
        {
            var bankBits = bank.SizeInBits();
            if (bankBits >= 32)
            {
                throw new ArgumentException("Illegal field width '" + bankBits + "' for unsigned int field");
            }

            return int.MinValue >> ((32 - bankBits) - 1);
        }
    }
}
