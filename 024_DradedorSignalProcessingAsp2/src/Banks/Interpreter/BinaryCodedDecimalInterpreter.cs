using System;
using System.Collections;
using Dradedor.SignalProcessing.Asp2.Utility;

namespace Dradedor.SignalProcessing.Asp2.Banks.Interpreter
{
    /// <summary>
    /// Views a bank as an uint in binary coded decimal: every 4 bits hold one decimal digit, so 42 is stored as 0x42.
    /// </summary>
    public class BinaryCodedDecimalInterpreter : NumberInterpreterBase
    {
        public BinaryCodedDecimalInterpreter(IBank bank, bool msbFirst = true) : base(bank, msbFirst)
        {
            if (bank.SizeInBits() % 4 != 0)
                throw new ArgumentException("BinaryCodedDecimalInterpreter must use a multiple of 4 bits, (bank with " + bank.SizeInBits() + " bits passed to constructor)");
        }

        public void Set(uint value)
        {
            BitArray array = Bank.UintToBitArray(Conversions.UInt32ToBinaryCodedDecimal(value), bank.SizeInBits());
            bank.SetBits(ToImageBitOrder(array));
        }

        public uint Get()
        {
            BitArray array = ToLocalBitOrder(bank.GetBits());
            return Conversions.BinaryCodedDecimalToUInt32(Bank.BitArrayToUint(array, array.Length));
        }
    }
}
