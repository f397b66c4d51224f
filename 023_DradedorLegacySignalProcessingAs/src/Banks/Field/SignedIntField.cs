/*
 * Stores a two's-complement integer of 1 to 32 bits in a parent bank. Range checks and encoding
 * are left to a SignedIntFieldInterpreter, and the short constructor allows the full range for the
 * width.
 */
using System;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Interpreter;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field
{
    public class SignedIntField : Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank
    {
        private readonly SignedIntFieldInterpreter interpreter;
        public int MinimumValue => interpreter.MinimumValue;
        public int MaximumValue => interpreter.MaximumValue;

        public SignedIntField(Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank parent, int numBits, int min, int max, int defaultValue = 0)
            : base(parent)
        {
            // The width is checked and set before the interpreter is built, because the
            // interpreter's constructor reads SizeInBits to validate min and max.
            if (numBits <= 0 || numBits > 32)
            {
                throw new ArgumentOutOfRangeException(nameof(numBits),
                    $"Invalid size ({numBits} bits) for {nameof(SignedIntField)}.");
            }
            IncreaseSize(numBits);
            interpreter = new SignedIntFieldInterpreter(this, min, max);
            Set(defaultValue);
        }

        /// <summary>
        /// Full signed range for the width; numBits 8 gives [-128, 127].
        /// </summary>
        public SignedIntField(Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank parent, int numBits, int defaultValue = 0) : this(parent, numBits, SignedIntFieldInterpreter.MinSignedNbit(numBits), SignedIntFieldInterpreter.MaxSignedNbit(numBits), defaultValue)
        {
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
