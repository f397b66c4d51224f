/*
 * Converts between byte arrays and a bank's bits, either whole or one byte at a time. With
 * msbFirst, the bits inside each byte are reversed on the way in and out.
 */
using System;
using System.Collections;

namespace Dradedor.SignalProcessing.Asp2.Banks.Interpreter
{
    public class ByteArrayInterpreter: NumberInterpreterBase
    {
        public ByteArrayInterpreter(IBank bank, bool msbFirst = true): base(bank, msbFirst)
        {
        }
        public void Set(byte[] value)
        {
            // The bank must be whole bytes and exactly as long as value. A null value throws
            // NullReferenceException at value.Length.
            if (bank.SizeInBits() % 8 != 0)
            {
                throw new ArgumentException("Invalid bank size (" + bank.SizeInBits() + ") for ByteArrayInterpreter");
            }

            if (bank.SizeInBits() != value.Length * 8)
            {
                throw new ArgumentException("Value for ByteArrayField is not the correct length");
            }

            value = ToImageBitOrder(value);

            var bits = Bank.ByteArrayToBitArray(value);
            bank.SetBits(bits);
        }

        /// <summary>
        /// Byte index maps to bits index*8 to index*8+7. No index check is done here.
        /// </summary>
        public void Set(int index, byte value)
        {
            value = ToImageBitOrder(value);

            // new BitArray(byte[]) puts the byte's lowest bit at position 0.
            var bits = new BitArray(new byte[] {value});
            bank.SetBitsInRange(index * 8, bits);
        }

        public byte[] Get()
        {
            var value = bank.GetBits();
            var bytes = Bank.BitArrayToByteArray(value);
            bytes = ToLocalBitOrder(bytes);
            return bytes;
        }

        public byte Get(int index)
        {
            var value = bank.GetBitsInRange(index * 8, 8);
            var bytes = Bank.BitArrayToByte(value);
            bytes = ToLocalBitOrder(bytes);
            return bytes;
        }
    }
}
