/*
 * Converts between an int and a bank of up to 32 bits in two's complement. The constructor checks
 * min and max against the signed range of the width. Set range-checks and writes the low bits in
 * image order. Get reads them back in local order, zero-fills above the width, then sign-extends
 * with a mask when the top bit is set.
 */
using System;

namespace Dradedor.Core.Hardware.Processors.Banks.Interpreter
{
    public class SignedIntFieldInterpreter : NumberInterpreterBase
    {
        public readonly int MinimumValue;

        public readonly int MaximumValue;

        public SignedIntFieldInterpreter(IBank bank, int min, int max, bool msbFirst = true)
            : base(bank, msbFirst)
        {
            if (min > max)
            {
                throw new ArgumentException(string.Format("UnsignedIntFieldInterpreter constructor - supplied minimum value '{0}' is greater than supplied maximum value '{1}'!", min, max));
            }

            // For a 4-bit bank the widest range is -8 to 7, and narrower limits such as -5 to 5
            // are accepted.
            if (min < MinSignedNbit(bank.SizeInBits()))
            {
                throw new ArgumentException(string.Format("UnsignedIntFieldInterpreter constructor - supplied minimum value '{0}' is out of range!", min));
            }

            if (max > MaxSignedNbit(bank.SizeInBits()))
            {
                throw new ArgumentException(string.Format("UnsignedIntFieldInterpreter constructor - supplied maximum value '{0}' is out of range!", max));
            }

            this.MinimumValue = min;
            this.MaximumValue = max;
        }

        public SignedIntFieldInterpreter(IBank bank, bool msbFirst = true)
            : this(bank, MinSignedNbit(bank.SizeInBits()), MaxSignedNbit(bank.SizeInBits()), msbFirst)
        {
        }

        /// <summary>
        /// n = 4 gives -8. For n = 32, 1 &lt;&lt; 31 is already int.MinValue, and negating it in
        /// unchecked arithmetic leaves int.MinValue.
        /// </summary>
        internal static int MinSignedNbit(int n)
        {
            return -(1 << (n - 1));
        }

        /// <summary>
        /// n = 4 gives 7. For n = 32, int.MinValue - 1 wraps to int.MaxValue.
        /// </summary>
        internal static int MaxSignedNbit(int n)
        {
            return (1 << (n - 1)) - 1;
        }

        public void Set(int value)
        {
            if (value < MinimumValue || value > MaximumValue)
            {
                throw new ArgumentException(string.Format("Out of range value '{0}' passed to signed int field. Range: [{1}, {2}]", value, MinimumValue, MaximumValue));
            }

            // The uint cast keeps the two's-complement pattern: -3 becomes 0xFFFFFFFD, whose low 4
            // bits 1101 are what a 4-bit field holds.
            var bits = Bank.UintToBitArray((uint)value, bank.SizeInBits());
            bits = ToImageBitOrder(bits);
            bank.SetBits(bits);
        }

        public int Get()
        {
            var bits = bank.GetBits();
            bits = ToLocalBitOrder(bits);
            // In local order the last index is the most significant bit, which is the sign.
            var isNegative = bits[bits.Length - 1];
            var resultValue = (int)Bank.BitArrayToUint(bits, bits.Length);    // make sure unused bits are set to 0

            // For 4 bits 1101, the unsigned read gives 13, and OR with mask 0xFFFFFFF0 gives -3.
            if (isNegative)
            {
                // set the unused bits which may be required to keep the original sign
                resultValue |= UnusedBitsMask();
            }

            return resultValue;
        }

        private int UnusedBitsMask()
        {
            var bankBits = bank.SizeInBits();
            if (bankBits > 32)
            {
                throw new ArgumentException("Illegal field width '" + bankBits + "' for unsigned int field");
            }

            if (bankBits == 32)
            {
                // We need to check 32 bits already here because the shifting by 32 gives an undefined result (on ARM32)
                return 0;
            }

            // Arithmetic shift copies the sign bit downward: width 4 shifts int.MinValue by 27,
            // giving 0xFFFFFFF0, every bit above the field.
            return int.MinValue >> ((32 - bankBits) - 1);
        }
    }
}
