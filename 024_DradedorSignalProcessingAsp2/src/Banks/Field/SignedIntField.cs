/*
 * A two's-complement signed integer field of 1 to 32 bits. Range checks and bit conversion are
 * handed to a SignedIntFieldInterpreter.
 */
using System;
using Dradedor.SignalProcessing.Asp2.Banks.Interpreter;

namespace Dradedor.SignalProcessing.Asp2.Banks.Field
{
    public class SignedIntField : Bank
    {
        private readonly SignedIntFieldInterpreter interpreter;

        public SignedIntField(Bank parent, int numBits, int min, int max, int defaultValue = 0) : base(parent)
        {
            // The interpreter's bounds shift 1 left by numBits - 1, which only gives sensible int
            // limits for 1 to 32 bits.
            if (numBits <= 0 || numBits > 32)
            {
                throw new ArgumentOutOfRangeException("numBits",
                    $"Invalid size ({numBits} bits) for {nameof(SignedIntField)}.");
            }

            IncreaseSize(numBits);

            interpreter = new SignedIntFieldInterpreter(this, min, max);
            // defaultValue must be inside [min, max], or Set throws.
            Set(defaultValue);
        }

        /// <summary>
        /// Without explicit bounds, the full range of the width is used: 8 bits gives -128 to 127.
        /// </summary>
        public SignedIntField(Bank parent, int numBits, int defaultValue = 0) :
            this(parent, numBits, SignedIntFieldInterpreter.MinSignedNbit(numBits),
                SignedIntFieldInterpreter.MaxSignedNbit(numBits), defaultValue)
        {
        }

        public int MinimumValue => interpreter.MinimumValue;

        public int MaximumValue => interpreter.MaximumValue;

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
