/*
 * Maps a real value onto a parent bank's bits using a fixed-point format. The field is sized to
 * the format's word length, and conversion and range checks are left to a
 * FixedPointNumberInterpreter. The optional min and max narrow the accepted range and default to
 * the format's own limits.
 */
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Interpreter;
using Dradedor.Legacy.SignalProcessing.Asp2.FixedPointArithmetic;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field
{
    public class FixedPointNumberField : Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank
    {
        private readonly FixedPointNumberInterpreter interpreter;
        public double MinimumValue => interpreter.MinimumValue;
        public double MaximumValue => interpreter.MaximumValue;

        public FixedPointNumberField(Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank parent, FixedPointNumberFormat format, double value, double min, double max, bool msbFirst = true) : base(parent)
        {
            // The width is set before the interpreter exists and before the default is written, so
            // the first Set has all WordLength bits to fill. A default outside [min, max] throws
            // here.
            IncreaseSize(format.WordLength);
            interpreter = new FixedPointNumberInterpreter(this, format, min, max, msbFirst);
            Set(value);
        }

        public FixedPointNumberField(Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank parent, FixedPointNumberFormat format, double value = 0.0, bool msbFirst = true) : this(parent, format, value, format.MinimumValue, format.MaximumValue, msbFirst)
        {
        }

        public void Set(double value)
        {
            this.interpreter.Set(value);
        }

        public double Get()
        {
            return this.interpreter.Get();
        }

        public static FixedPointNumberField[] CreateArray(Bank parent, int count, FixedPointNumberFormat format, double defVal = 0.0)
        {
            return CreateArray(parent, count, format, format.MinimumValue, format.MaximumValue, defVal);
        }

        /// <summary>
        /// Every field gets the same format, range and default, and each is built against the same
        /// parent in index order.
        /// </summary>
        public static FixedPointNumberField[] CreateArray(Bank parent, int count, FixedPointNumberFormat format, double min, double max, double defVal = 0.0)
        {
            FixedPointNumberField[] fields = new FixedPointNumberField[count];
            for (int i = 0; i < count; ++i)
                fields[i] = new FixedPointNumberField(parent, format, defVal, min, max);
            return fields;
        }
    }
}
