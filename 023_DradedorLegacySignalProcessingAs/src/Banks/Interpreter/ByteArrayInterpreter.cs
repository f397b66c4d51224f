/*
 * Converts between byte arrays and a bank's bits, either whole or one byte at a time. When
 * msbFirst is set, the per-byte bit reversal of NumberInterpreterBase is applied.
 */
using System;
using System.Collections;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Banks.Interpreter
{
    public class ByteArrayInterpreter : NumberInterpreterBase
    {
        public ByteArrayInterpreter(IBank bank, bool msbFirst = true) : base(bank, msbFirst)
        { }

        public void Set(byte[] value)
        {
            // The bank must be whole bytes and match the array exactly; a 24-bit bank takes
            // exactly 3 bytes.
            if (bank.SizeInBits() % 8 != 0)
            {
                throw new ArgumentException("Invalid bank size (" + bank.SizeInBits() + ") for ByteArrayInterpreter");
            }
            if (bank.SizeInBits() != value.Length * 8)
            {
                throw new ArgumentException("Value for ByteArrayField is not the correct length");
            }
            value = ToImageBitOrder(value);
            BitArray bits = Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.ByteArrayToBitArray(value);
            bank.SetBits(bits);
        }

        public void Set(int index, byte value)
        {
            value = ToImageBitOrder(value);
            // A BitArray built from a byte puts its least significant bit at index 0. The 8 bits
            // go to positions index*8 through index*8+7.
            BitArray bits = new BitArray(new[] { value });
            bank.SetBitsInRange(index * 8, bits);
        }

        public byte[] Get()
        {
            BitArray bits = bank.GetBits();
            byte[] value = Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.BitArrayToByteArray(bits);
            value = ToLocalBitOrder(value);
            return value;
        }

        public byte Get(int index)
        {
            // Reads the same 8-bit window that Set(int, byte) writes, so both methods index in
            // whole bytes.
            BitArray bits = bank.GetBitsInRange(index * 8, 8);
            byte value = Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.BitArrayToByte(bits);
            value = ToLocalBitOrder(value);
            return value;
        }
    }
}
