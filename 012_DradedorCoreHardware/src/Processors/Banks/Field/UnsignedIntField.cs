/*
 * Bank field holding an unsigned integer of 1 to 31 bits, with range checks and bit order handled
 * by an UnsignedIntFieldInterpreter. The shorter constructor allows 0 to 2^n - 1, for example 0 to
 * 15 for 4 bits.
 */
using Dradedor.Core.Hardware.Processors.Banks.Interpreter;

namespace Dradedor.Core.Hardware.Processors.Banks.Field
{
    public class UnsignedIntField : Bank
    {
        private readonly UnsignedIntFieldInterpreter interpreter;

        public UnsignedIntField(Bank parent, int numBits, int min, int max, int defaultValue = 0)
            : base(parent)
        {
            // Values travel as int, so 31 bits is the widest whose maximum, 2147483647, still
            // fits.
            if (numBits <= 0 || numBits >= 32)
            {
                throw new System.ArgumentOutOfRangeException("numBits", string.Format("Invalid size ({0} bits) for {1}.", numBits, "UnsignedIntField"));
            }
            IncreaseSize(numBits);
            this.interpreter = new UnsignedIntFieldInterpreter(this, min, max);
            // A default outside min to max makes the constructor throw.
            Set(defaultValue);
        }

        public UnsignedIntField(Bank parent, int numBits, int defaultValue = 0)
            : this(parent, numBits, 0, UnsignedIntFieldInterpreter.MaxUnsignedNbit(numBits), defaultValue)
        {
        }

        public int MinimumValue
        {
            get { return interpreter.MinimumValue; }
        }

        public int MaximumValue
        {
            get { return interpreter.MaximumValue; }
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
