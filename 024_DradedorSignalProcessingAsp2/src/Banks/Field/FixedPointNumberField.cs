/*
 * Stores a fixed-point number in a field as wide as the format's word length, limited to a range
 * [min, max] that may be narrower than the format's own. A FixedPointNumberInterpreter converts
 * between double and bits, and the field passes Set, Get and the range limits on to it.
 */
using Dradedor.SignalProcessing.Asp2.Banks.Interpreter;
using Dradedor.SignalProcessing.Asp2.FixedPointArithmetic;

namespace Dradedor.SignalProcessing.Asp2.Banks.Field
{
    public class FixedPointNumberField : Bank
    {
        private readonly FixedPointNumberInterpreter interpreter;

        public FixedPointNumberField(Bank parent, FixedPointNumberFormat format, double value, double min, double max, bool msbFirst = true) : base(parent)
        {
            // The size is grown before the value is set, so the bank already holds WordLength bits
            // when Set writes exactly that many.
            IncreaseSize(format.WordLength);
            interpreter = new FixedPointNumberInterpreter(this, format, min, max, msbFirst);
            // The initial value must lie within [min, max], or the interpreter's Set throws from
            // the constructor.
            Set(value);
        }

        /// <summary>
        /// Without explicit bounds, the field accepts the format's full range.
        /// </summary>
        public FixedPointNumberField(Bank parent, FixedPointNumberFormat format, double value = 0, bool msbFirst = true) : this(parent, format, value, format.MinimumValue, format.MaximumValue, msbFirst)
        {
        }

        public double MinimumValue => interpreter.MinimumValue;

        public double MaximumValue => interpreter.MaximumValue;

        public void Set(double value)
        {
            interpreter.Set(value);
        }

        public double Get()
        {
            return interpreter.Get();
        }

        public static FixedPointNumberField[] CreateArray(Bank parent, int count, FixedPointNumberFormat format, double defVal = 0.0)
        {
            return CreateArray(parent, count, format, format.MinimumValue, format.MaximumValue, defVal);
        }

        /// <summary>
        /// Each element gets its own interpreter with the same range and starts at defVal. msbFirst
        /// stays at its default of true.
        /// </summary>
        public static FixedPointNumberField[] CreateArray(Bank parent, int count, FixedPointNumberFormat format, double min, double max, double defVal = 0.0)
        {
            var ret = new FixedPointNumberField[count];
            for (var i = 0; i < count; i++)
                ret[i] = new FixedPointNumberField(parent, format, defVal, min, max);
            return ret;
        }
    }
}
