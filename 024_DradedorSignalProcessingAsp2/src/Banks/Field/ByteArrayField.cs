/*
 * Gives access to a whole number of bytes inside a parent bank. Every read and write goes through
 * a ByteArrayInterpreter, which reverses the bits inside each byte when msbFirst is set.
 */
using System;
using Dradedor.SignalProcessing.Asp2.Banks.Interpreter;

namespace Dradedor.SignalProcessing.Asp2.Banks.Field
{
    public class ByteArrayField : Bank
    {
        private readonly ByteArrayInterpreter interpreter;

        public ByteArrayField(Bank parent, int numBytes, byte[] value = null, bool msbFirst = true) : base(parent)
        {
            // The interpreter is built before the size grows. It asks the bank for its size only
            // when Set or Get runs, so this order works.
            interpreter = new ByteArrayInterpreter(this, msbFirst);

            // A default value must have exactly numBytes bytes. A null value skips the initial
            // Set.
            if (null != value && numBytes != value.Length)
            {
                throw new ArgumentException("Default value for ByteArrayField is not the correct length");
            }

            IncreaseSize(numBytes * 8);
            if (null != value)
            {
                Set(value);
            }
        }

        public void Set(byte[] value)
        {
            interpreter.Set(value);
        }

        /// <summary>
        /// Writes one byte at byte position index, which covers bits index*8 to index*8+7 of this
        /// field.
        /// </summary>
        public void Set(int index, byte value)
        {
            interpreter.Set(index, value);
        }

        public byte[] Get()
        {
            return interpreter.Get();
        }

        public byte Get(int index)
        {
            return interpreter.Get(index);
        }
    }
}
