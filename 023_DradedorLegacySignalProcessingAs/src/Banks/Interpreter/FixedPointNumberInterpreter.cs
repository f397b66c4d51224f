/*
 * Converts real values to and from a fixed-point bit pattern in a bank. Set checks the value
 * against the allowed range with a tolerant comparer, quantizes it with the format and writes it
 * in image bit order. Get reverses the order and lets the format turn the unsigned pattern back
 * into a real value. The range is fixed at construction and must lie within the format's own
 * limits.
 */
using System;
using System.Collections;
using Dradedor.Legacy.SignalProcessing.Asp2.FixedPointArithmetic;
using Dradedor.Legacy.SignalProcessing.Asp2.Utility;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Banks.Interpreter
{
    public class FixedPointNumberInterpreter : NumberInterpreterBase
    {
        public readonly double MinimumValue;
        public readonly double MaximumValue;
        private readonly FixedPointNumberFormat format;
        /// <summary>
        /// Range comparisons go through this comparer, with a relative tolerance equal to the
        /// double machine epsilon, rather than the plain &lt; and &gt; operators.
        /// </summary>
        private readonly FloatComparer comparer = new FloatComparer(2.220446049250313e-16, FloatComparer.ComparisonMethod.Relative, double.Epsilon);

        public FixedPointNumberInterpreter(IBank bank, FixedPointNumberFormat format, double min, double max, bool msbFirst = true) : base(bank, msbFirst)
        {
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

        public FixedPointNumberInterpreter(IBank bank, FixedPointNumberFormat format, bool msbFirst = true) : this(bank, format, format.MinimumValue, format.MaximumValue, msbFirst)
        {
        }

        public void Set(double value)
        {
            if (comparer.Less(value, MinimumValue) || comparer.Greater(value, MaximumValue))
            {
                throw new ArgumentException($"Out of range value '{value}' passed to fixed point number field. Range: [{MinimumValue}, {MaximumValue}]");
            }
            // Out-of-range values were rejected above. The conversion is asked to truncate toward
            // zero and to saturate on overflow, and the pattern spans WordLength bits.
            BitArray bits = Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.UlongToBitArray(format.GetAsUnsignedInteger(value, QuantizationMode.TruncateToZero, OverflowMode.Saturation), format.WordLength);
            bits = ToImageBitOrder(bits);
            bank.SetBits(bits);
        }

        public double Get()
        {
            BitArray bits = bank.GetBits();
            bits = ToLocalBitOrder(bits);
            // Set sizes the pattern by WordLength and Get by SizeInBits; the field constructor
            // sizes the bank to WordLength so these agree.
            return format.GetFromUnsignedInteger(Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.BitArrayToUlong(bits, bank.SizeInBits()));
        }
    }
}
