using System;

using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Common.FixedPointArithmetic;

namespace Dradedor.Core.Hardware.Processors.Banks.Interpreter
{
    /// <see cref="INumberInterpreter"/>
    /// <summary>
    /// Allows a fixed point number to be stored using the <see cref="INumberInterpreter"/> interface
    /// </summary>
    public class FixedPointNumberInterpreter : NumberInterpreterBase
    {
        private readonly FloatComparer comparer = new FloatComparer();

        /// <summary>
        /// The minimum value of the Fixed point number
        /// </summary>
        public readonly double MinimumValue;

        /// <summary>
        /// The maximum value of the Fixed point number
        /// </summary>
        public readonly double MaximumValue;

        private readonly FixedPointNumberFormat format;

        /// <omit />
        public FixedPointNumberInterpreter(IBank bank, FixedPointNumberFormat format, double min, double max, bool msbFirst = true) : base(bank, msbFirst)
        {
            // Comparisons go through FloatComparer, so the bounds are checked with its tolerance,
            // not with exact equality.
            if (comparer.Greater(min, max))
            {
                throw new ArgumentException($"FixedPointNumberInterpreter constructor - supplied minimum value '{min}' is greater than supplied maximum value '{max}'!");
            }
            if (comparer.Less(min, format.MinimumValue))
            {
                throw new ArgumentException($"FixedPointNumberInterpreter constructor - supplied minimum value '{min}' is less than format minimum '{format.MinimumValue}'!");
            }
            if (comparer.Greater(max, format.MaximumValue))
            {
                throw new ArgumentException($"FixedPointNumberInterpreter constructor - supplied maximum value '{max}' is greater than format minimum '{format.MaximumValue}'!");
            }
            MinimumValue = min;
            MaximumValue = max;
            this.format = format;
        }

        /// <summary>
        /// Constructs a <see cref="FixedPointNumberInterpreter"/> using the provided bank, number format and bit order. Minimum and maximum values
        /// are set to their defaults - the minimum and maximum value supported by the format given.
        /// </summary>
        /// <param name="bank">The bank containing the stored data that we wish to interpret as a number</param>
        /// <param name="format">The format that the data in the bank is in</param>
        /// <param name="msbFirst">Are the bits stored most significant (the left-most bits) first?</param>
        public FixedPointNumberInterpreter(IBank bank, FixedPointNumberFormat format, bool msbFirst = true) : this(bank, format, format.MinimumValue, format.MaximumValue, msbFirst) { }

        /// <see cref="INumberInterpreter.Set(double)"/>
        public void Set(double value)
        {
            // A value outside the range is rejected, not clamped. The tolerance allows values a
            // rounding step past a bound.
            if (comparer.Less(value, MinimumValue) || comparer.Greater(value, MaximumValue))
            {
                throw new ArgumentException($"Out of range value '{value}' passed to fixed point number field. Range: [{MinimumValue}, {MaximumValue}]");
            }

            // WordLength is expected to equal the bank size, or SetBits throws on the length
            // mismatch.
            var values = Bank.UlongToBitArray(format.GetAsUnsignedInteger(value), format.WordLength);

            values = ToImageBitOrder(values);
            bank.SetBits(values);
        }

        /// <see cref="INumberInterpreter.Get"/>
        public double Get()
        {

            var values = bank.GetBits();

            values = ToLocalBitOrder(values);

            // Reads as many bits as the bank holds. A bank wider than 64 bits throws here.
            return format.GetFromUnsignedInteger(Bank.BitArrayToUlong(values, bank.SizeInBits()));
        }
    }
}
