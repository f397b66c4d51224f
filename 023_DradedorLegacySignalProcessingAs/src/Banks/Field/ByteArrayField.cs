/*
 * Exposes a fixed number of bytes in a parent bank as a byte array field. Every read and write
 * goes to a ByteArrayInterpreter bound to this field, which handles bit order and length checks.
 */
using System;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Interpreter;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field
{
    public class ByteArrayField : Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank
    {
        private readonly ByteArrayInterpreter interpreter;
        public ByteArrayField(Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank parent, int numBytes, byte[] value = null, bool msbFirst = true) : base(parent)
        {
            interpreter = new ByteArrayInterpreter(this, msbFirst);
            // A default must match numBytes exactly: numBytes 4 with a 3-byte array throws before
            // any size is reserved. A null default skips the initial write.
            if ((value != null) && (numBytes != value.Length))
            {
                throw new ArgumentException("Default value for ByteArrayField is not the correct length");
            }
            IncreaseSize(numBytes * 8);
            if ((value != null))
            {
                Set(value);
            }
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
