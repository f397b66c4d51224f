/*
 * Reads and writes non-negative integers in a bank of a given width, within a [MinimumValue,
 * MaximumValue] range that starts at 0 or above and ends at most at 2^width - 1. Set checks the
 * range and writes the value's bits, and Get reads them back as an int.
 */
using System;
using System.Runtime.CompilerServices;

namespace Dradedor.SignalProcessing.Asp2.Banks.Interpreter
{
    public class UnsignedIntFieldInterpreter : NumberInterpreterBase
    {
        public readonly int MinimumValue;
        public readonly int MaximumValue;

        public UnsignedIntFieldInterpreter(IBank bank, int min, int max, bool msbFirst = true) : base(bank, msbFirst)
        {
            if (min > max)
                throw new ArgumentException(
                    $"UnsignedIntFieldInterpreter constructor - supplied minimum value '{min}' is greater than supplied maximum value '{max}'!");
            if (min < 0)
                throw new ArgumentException(
                    $"UnsignedIntFieldInterpreter constructor - supplied minimum value '{min}' is out of range!");
            // The upper bound is limited by the bank's width, so a 4-bit bank rejects a max above
            // 15.
            if (max > MaxUnsignedNbit(bank.SizeInBits()))
                throw new ArgumentException(
                    $"UnsignedIntFieldInterpreter constructor - supplied maximum value '{max}' is out of range!");

            MinimumValue = min;
            MaximumValue = max;
        }

        public UnsignedIntFieldInterpreter(IBank bank, bool msbFirst = true) : this(bank, 0,
            MaxUnsignedNbit(bank.SizeInBits()), msbFirst)
        {
        }

        /// <summary>
        /// Computes (1 &lt;&lt; n) - 1: n = 8 gives 255, and n = 31 gives int.MaxValue.
        /// </summary>
        internal static int MaxUnsignedNbit(int n)
        {
            return (1 << n) - 1;
        }

        public void Set(int value)
        {
            if (value < MinimumValue || value > MaximumValue)
            {
                throw new ArgumentException(
                    $"Out of range value '{value}' passed to unsigned int field. Range: [{MinimumValue}, {MaximumValue}]");
            }

            // The value is already at least 0 because MinimumValue cannot be negative, so the uint
            // cast keeps it unchanged.
            var bits = Bank.UintToBitArray((uint) value, bank.SizeInBits());
            bits = ToImageBitOrder(bits);
            bank.SetBits(bits);
        }

        public int Get()
        {
            var bits = bank.GetBits();
            bits = ToLocalBitOrder(bits);
            // For widths up to 31 bits the result fits in an int without turning negative.
            var result = Bank.BitArrayToUint(bits, bits.Length);

            return (int) result;
        }
    }
}
