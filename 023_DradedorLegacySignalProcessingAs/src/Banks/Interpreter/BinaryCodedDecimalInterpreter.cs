using System;
using System.Collections;
using Dradedor.Legacy.SignalProcessing.Asp2.Utility;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Banks.Interpreter
{
    /// <summary>
    /// Interpreter that has an uint as a view on the bit array bank and interprets it as an uint expressed in binary coded decimals.
    /// </summary>
    public class BinaryCodedDecimalInterpreter : NumberInterpreterBase
    {
        /// <summary>
        /// Every 4 bits hold one decimal digit, so the bank size must be a multiple of 4.
        /// </summary>
        public BinaryCodedDecimalInterpreter(IBank bank, bool msbFirst = true) : base(bank, msbFirst)
        {
            if (bank.SizeInBits() % 4 != 0)
            {
                throw new ArgumentException("BinaryCodedDecimalInterpreter must use a multiple of 4 bits, (bank with " + bank.SizeInBits() + " bits passed to constructor)");
            }
        }

        /// <summary>
        /// Converts to BCD first, so 42 becomes 0x42. Digits that do not fit in the bank are
        /// dropped by UintToBitArray.
        /// </summary>
        public void Set(uint value)
        {
            uint bcd = Conversions.UInt32ToBinaryCodedDecimal(value);
            BitArray array = Bank.UintToBitArray(bcd, bank.SizeInBits());
            array = ToImageBitOrder(array);
            bank.SetBits(array);
        }

        /// <summary>
        /// Bits are read in the interpreter's bit order before decoding; the bank must be 32 bits
        /// or fewer.
        /// </summary>
        public uint Get()
        {
            BitArray array = bank.GetBits();
            array = ToLocalBitOrder(array);
            uint bcd = Bank.BitArrayToUint(array, array.Length);
            uint value = Conversions.BinaryCodedDecimalToUInt32(bcd);
            return value;
        }
    }
}
