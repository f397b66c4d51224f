/*
 * Stores a non-negative integer of 1 to 31 bits in a parent bank through an
 * UnsignedIntFieldInterpreter. The uint overloads cast to int and then follow the same path.
 */
using System;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Interpreter;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field
{
    public class UnsignedIntField : Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank
    {
        private readonly UnsignedIntFieldInterpreter interpreter;
        public int MinimumValue => interpreter.MinimumValue;
        public int MaximumValue => interpreter.MaximumValue;

        public UnsignedIntField(Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank parent, int numBits, int min, int max, int defaultValue = 0) : base(parent)
        {
            // Widths go up to 31 here, against 32 in SignedIntField. MaxUnsignedNbit depends on
            // this, since C# masks a shift count of 32 to 0.
            if (numBits <= 0 || numBits >= 32)
            {
                throw new ArgumentOutOfRangeException(nameof(numBits),
                    $"Invalid size ({numBits} bits) for {nameof(UnsignedIntField)}.");
            }
            // Sizing comes before the interpreter, whose constructor checks max against the width.
            IncreaseSize(numBits);
            interpreter = new UnsignedIntFieldInterpreter(this, min, max);
            Set(defaultValue);
        }

        public UnsignedIntField(Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank parent, int numBits, int defaultValue = 0) : this(parent, numBits, 0, UnsignedIntFieldInterpreter.MaxUnsignedNbit(numBits), defaultValue)
        {
        }

        /// <summary>
        /// Each element uses the full range from 0 to 2^n - 1 for itemNumBits.
        /// </summary>
        public static UnsignedIntField[] CreateArray(Bank parent, int count, int itemNumBits, int defaultValue = 0)
        {
            UnsignedIntField[] fields = new UnsignedIntField[count];
            for (int i = 0; i < count; ++i)
                fields[i] = new UnsignedIntField(parent, itemNumBits, defaultValue);
            return fields;
        }

        /// <summary>
        /// The uint default is cast to int, so a value above int.MaxValue turns negative and is
        /// rejected by the min check.
        /// </summary>
        public UnsignedIntField(Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank parent, int numBits, uint defaultValue) : this(parent, numBits, (int)defaultValue)
        {
        }

        public static UnsignedIntField[] CreateArray(Bank parent, int count, int itemNumBits, uint defaultValue)
        {
            return CreateArray(parent, count, itemNumBits, (int)defaultValue);
        }

        /// <summary>
        /// 0xFFFFFFFF becomes -1 and throws as out of range, since the interpreter never accepts a
        /// min below 0.
        /// </summary>
        public void Set(uint value)
        {
            Set((int)value);
        }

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
