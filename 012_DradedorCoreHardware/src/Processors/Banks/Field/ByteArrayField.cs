/*
 * Bank field holding a fixed number of whole bytes. It sizes itself to 8 bits per byte and routes
 * every read and write, whole or by index, through a ByteArrayInterpreter that applies the
 * msbFirst bit order.
 */
using System;
using Dradedor.Core.Hardware.Processors.Banks.Interpreter;

namespace Dradedor.Core.Hardware.Processors.Banks.Field
{
    public class ByteArrayField : Bank
    {
        private readonly ByteArrayInterpreter interpreter;

        public ByteArrayField(Bank parent, int numBytes, byte[] value, bool msbFirst = true)
            : base(parent)
        {
            interpreter = new ByteArrayInterpreter(this, msbFirst);
            // A null default is allowed and skips the initial Set. A non-null default must have
            // exactly numBytes entries, so a 3-byte array for numBytes 4 throws.
            if (value != null && (numBytes != value.Length))
            {
                throw new ArgumentException("Default value for ByteArrayField is not the correct length");
            }

            // Grows the field by 8 bits per byte, so 3 bytes take 24 bits.
            IncreaseSize(numBytes * 8);
            if (value != null)
                Set(value);
        }

        public void Set(byte[] value)
        {
            interpreter.Set(value);
        }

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
