/*
 * Converts doubles to and from a fixed-point bit pattern in a bank, within [MinimumValue,
 * MaximumValue], which must lie inside the format's own range. Bounds are checked with the
 * FloatComparer instead of plain operators. Set turns the value into the format's unsigned integer
 * code and writes it. Get reads the bank's bits and decodes them through the format.
 */
using System;
using Dradedor.SignalProcessing.Asp2.FixedPointArithmetic;
using Dradedor.SignalProcessing.Asp2.Utility;

namespace Dradedor.SignalProcessing.Asp2.Banks.Interpreter
{
    public class FixedPointNumberInterpreter : NumberInterpreterBase
    {
        public readonly double MinimumValue;
        public readonly double MaximumValue;
        private readonly FixedPointNumberFormat format;
        private readonly FloatComparer comparer = new FloatComparer(2.220446049250313e-16, FloatComparer.ComparisonMethod.Relative, 5e-324);


        public FixedPointNumberInterpreter(IBank bank, FixedPointNumberFormat format, double min, double max, bool msbFirst = true) : base(bank, msbFirst)
        {
            // Each check throws ArgumentException. The order is min <= max, then min against the
            // format minimum, then max against the format maximum.
            if (comparer.Greater(min, max))
                throw new ArgumentException(
                    $"FixedPointNumberInterpreter constructor - supplied minimum value '{min}' is greater than supplied maximum value '{max}'!");
            if (comparer.Less(min, format.MinimumValue))
                throw new ArgumentException(
                    $"FixedPointNumberInterpreter constructor - supplied minimum value '{min}' is less than format minimum '{format.MinimumValue}'!");
            if (comparer.Greater(max, format.MaximumValue))
                throw new ArgumentException(
                    $"FixedPointNumberInterpreter constructor - supplied maximum value '{max}' is greater than format minimum '{format.MaximumValue}'!");

            MinimumValue = min;
            MaximumValue = max;
            this.format = format;
        }

        public FixedPointNumberInterpreter(IBank bank, FixedPointNumberFormat format, bool msbFirst = true) : this(bank, format,
            format.MinimumValue, format.MaximumValue, msbFirst) 
        { }

        public void Set(double value)
        {
            // A value the comparer considers equal to a bound is accepted.
            if (comparer.Less(value, MinimumValue) || comparer.Greater(value, MaximumValue))
            {
                throw new ArgumentException(
                    $"Out of range value '{value}' passed to fixed point number field. Range: [{MinimumValue}, {MaximumValue}]");
            }

            // The value is truncated toward zero and saturated at the format's limits, so a value
            // between two codes stores the code nearer zero. It is written as WordLength bits,
            // while Get decodes SizeInBits bits, so the two must match for a value to read back.
            var bits = Bank.UlongToBitArray(format.GetAsUnsignedInteger(value,
                QuantizationMode.TruncateToZero, OverflowMode.Saturation), format.WordLength);
            bits = ToImageBitOrder(bits);
            bank.SetBits(bits);
        }

        public double Get()
        {
            var bits = bank.GetBits();
            bits = ToLocalBitOrder(bits);
            return format.GetFromUnsignedInteger(Bank.BitArrayToUlong(bits, bank.SizeInBits()));
        }
    }

}
