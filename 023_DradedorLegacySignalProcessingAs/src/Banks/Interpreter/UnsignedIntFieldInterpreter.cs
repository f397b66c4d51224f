/*
 * Encodes and decodes non-negative integers in a bank. It enforces a [min, max] range, fixed at
 * construction, with min at least 0 and max at most 2^n - 1 for an n-bit bank.
 */
using System;
using System.Collections;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Banks.Interpreter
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
            if (max > MaxUnsignedNbit(bank.SizeInBits()))
                throw new ArgumentException(
                    $"UnsignedIntFieldInterpreter constructor - supplied maximum value '{max}' is out of range!");
            MinimumValue = min;
            MaximumValue = max;
        }

        public UnsignedIntFieldInterpreter(IBank bank, bool msbFirst = true) : this(bank, 0, MaxUnsignedNbit(bank.SizeInBits()), msbFirst)
        {
        }

        /// <summary>
        /// For n = 4, (1 &lt;&lt; 4) - 1 = 15. At n = 32, C# masks the shift count to 0 and the
        /// result is 0, so this fits only widths below 32.
        /// </summary>
        internal static int MaxUnsignedNbit(int n)
        {
            return (1 << n) - 1;
        }

        public void Set(int value)
        {
            if (value < MinimumValue || value > MaximumValue)
            {
                throw new ArgumentException($"Out of range value '{value}' passed to unsigned int field. Range: [{MinimumValue}, {MaximumValue}]");
            }
            // The range is checked first, so the uint cast only ever sees values from min to max.
            BitArray bits = Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.UintToBitArray((uint) value, bank.SizeInBits());
            bits = ToImageBitOrder(bits);
            bank.SetBits(bits);
        }

        public int Get()
        {
            BitArray bits = bank.GetBits();
            bits = ToLocalBitOrder(bits);
            // No sign extension: the bits are read as unsigned and cast to int.
            uint value = Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.BitArrayToUint(bits, bits.Length);
            return (int) value;
        }
    }
}
