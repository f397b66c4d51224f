/*
 * Bank field holding a fixed-point number. It sizes itself to the format's word length and hands
 * conversion, limits and bit order to a FixedPointNumberInterpreter. The shorter constructor takes
 * its limits from the format, so only the fuller one can narrow the accepted range.
 */
using Dradedor.Core.Hardware.Processors.Banks.Interpreter;
using Dradedor.Core.Utility.Common.FixedPointArithmetic;

namespace Dradedor.Core.Hardware.Processors.Banks.Field
{
    public class FixedPointNumberField : Bank
    {
        private readonly FixedPointNumberInterpreter interpreter;

        public FixedPointNumberField(Bank parent, FixedPointNumberFormat format, double value, double min, double max, bool msbFirst = true)
            : base(parent)
        {
            // The width is reserved first, so the interpreter and the initial Set already see the
            // full word length.
            IncreaseSize(format.WordLength);
            this.interpreter = new FixedPointNumberInterpreter(this, format, min, max, msbFirst);
            Set(value);
        }

        public FixedPointNumberField(Bank parent, FixedPointNumberFormat format, double value, bool msbFirst = true)
            : this(parent, format, value, format.MinimumValue, format.MaximumValue, msbFirst)
        {
        }

        public double MinimumValue
        {
            get { return interpreter.MinimumValue; }
        }

        public double MaximumValue
        {
            get { return interpreter.MaximumValue; }
        }

        public void Set(double value)
        {
            interpreter.Set(value);
        }

        public double Get()
        {
            return interpreter.Get();
        }
    }
}
