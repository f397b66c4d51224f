/*
 * An unsigned integer field of 1 to 31 bits. Range checks and bit conversion are handed to an
 * UnsignedIntFieldInterpreter.
 */
using System;
using Dradedor.SignalProcessing.Asp2.Banks.Interpreter;

namespace Dradedor.SignalProcessing.Asp2.Banks.Field
{
    public class UnsignedIntField : Bank
    {
        private readonly UnsignedIntFieldInterpreter interpreter;

        public UnsignedIntField(Bank parent, int numBits, int min, int max, int defaultValue = 0) : base(parent)
        {
            // The widest accepted field is 31 bits. Its largest value, 2147483647, is
            // int.MaxValue, so every value fits the int used by Set and Get.
            if (numBits <= 0 || numBits >= 32)
            {
                throw new ArgumentOutOfRangeException("numBits",
                    $"Invalid size ({numBits} bits) for {nameof(UnsignedIntField)}.");
            }

            IncreaseSize(numBits);

            interpreter = new UnsignedIntFieldInterpreter(this, min, max);
            Set(defaultValue);
        }

        /// <summary>
        /// The default bounds span 0 to 2^numBits - 1: 4 bits gives 0 to 15. defaultValue must fall
        /// inside them.
        /// </summary>
        public UnsignedIntField(Bank parent, int numBits, int defaultValue = 0) : this(parent, numBits, 0,
            UnsignedIntFieldInterpreter.MaxUnsignedNbit(numBits), defaultValue)
        {
        }

        /// <summary>
        /// Each element uses the full range of itemNumBits and starts at defVal. A count of zero
        /// gives an empty array.
        /// </summary>
        public static UnsignedIntField[] CreateArray(Bank parent, int count, int itemNumBits, int defVal = 0)
        {
            var ret = new UnsignedIntField[count];
            for (var i = 0; i < count; i++)
                ret[i] = new UnsignedIntField(parent, itemNumBits, defVal);
            return ret;
        }

        public int MinimumValue => interpreter.MinimumValue;

        public int MaximumValue => interpreter.MaximumValue;

        public void Set(int value)
        {
            interpreter.Set(value);
        }

        public int Get()
        {
            return interpreter.Get();
        }

    }
}
