/*
 * Bank field holding a two's-complement integer of 1 to 32 bits, with range checks and bit order
 * handled by a SignedIntFieldInterpreter. The shorter constructor uses the full range of the
 * width, for example -8 to 7 for 4 bits.
 */
using Dradedor.Core.Hardware.Processors.Banks.Interpreter;

namespace Dradedor.Core.Hardware.Processors.Banks.Field
{
    public class SignedIntField : Bank
    {
        private readonly SignedIntFieldInterpreter interpreter;

        public SignedIntField(Bank parent, int numBits, int min, int max, int defaultValue = 0)
            : base(parent)
        {
            // The width is checked before the bank grows. 32 bits is allowed here, unlike in
            // UnsignedIntField.
            if (numBits <= 0 || numBits > 32)
            {
                throw new System.ArgumentOutOfRangeException("numBits", string.Format("Invalid size ({0} bits) for {1}.", numBits, "SignedIntField"));
            }
            IncreaseSize(numBits);
            this.interpreter = new SignedIntFieldInterpreter(this, min, max);
            // The default goes through the interpreter, so a default outside min to max makes the
            // constructor throw.
            Set(defaultValue);
        }

        public SignedIntField(Bank parent, int numBits, int defaultValue = 0)
            : this(parent, numBits, SignedIntFieldInterpreter.MinSignedNbit(numBits), SignedIntFieldInterpreter.MaxSignedNbit(numBits), defaultValue)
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
