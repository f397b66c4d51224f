/*
 * Reads and writes a bank's bits as bytes, either the whole bank or one byte by index, passing
 * values through the base class's bit-order helpers.
 */
using System;
using System.Collections;

namespace Dradedor.Core.Hardware.Processors.Banks.Interpreter
{
    public class ByteArrayInterpreter : NumberInterpreterBase
    {
        public ByteArrayInterpreter(IBank bank, bool msbFirst = true) : base(bank, msbFirst)
        {
            
        }

        public void Set(byte[] value)
        {
            // Whole-array writes need a bank of whole bytes, so a 20-bit bank is rejected.
            if (bank.SizeInBits() % 8 != 0)
            {
                throw new ArgumentException("Invalid bank size (" + bank.SizeInBits() + ") for ByteArrayInterpreter");
            }
            // A 32-bit bank needs exactly a 4-byte array.
            if (bank.SizeInBits() != value.Length * 8)
            {
                throw new ArgumentException("Value for ByteArrayField is not the correct length");
            }
            
            // Values are converted before packing into bits, and Get converts back with
            // ToLocalBitOrder.
            value = ToImageBitOrder(value);

            BitArray bitArray = Bank.ByteArrayToBitArray(value);
            
            bank.SetBits(bitArray);
        }

        public void Set(int index, byte value)
        {
            value = ToImageBitOrder(value);

            BitArray bitArray = new BitArray(new[] { value });

            // Byte index 2 covers bits 16 to 23.
            bank.SetBitsInRange(index * 8, bitArray);
        }

        public byte[] Get()
        {
            BitArray bitArray = bank.GetBits();
            byte[] result = Bank.BitArrayToByteArray(bitArray);

            result = ToLocalBitOrder(result);
            
            return result;
        }

        public byte Get(int index)
        {
            // Mirrors Set(int, byte), so byte index 3 reads bits 24 to 31.
            BitArray bitArray = bank.GetBitsInRange(index * 8, 8);
            byte result = Bank.BitArrayToByte(bitArray);

            result = ToLocalBitOrder(result);

            return result;
        }
    }
}
