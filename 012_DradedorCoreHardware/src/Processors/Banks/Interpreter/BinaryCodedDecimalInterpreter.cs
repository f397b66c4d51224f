/*
 * Reads and writes an unsigned integer in a bank by passing it through the shared Conversions
 * binary coded decimal helpers, with bit order handled by the base class before writing and after
 * reading.
 */
using System;

using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors.Banks.Interpreter
{
    /// <see cref="INumberInterpreter"/>
    /// <summary>
    /// An interpreter for measurements expressed in binary coded decimal
    /// </summary>
    public class BinaryCodedDecimalInterpreter : NumberInterpreterBase
    {
        /// <see cref="NumberInterpreterBase.NumberInterpreterBase(IBank,bool)"/>
        public BinaryCodedDecimalInterpreter(IBank bank, bool msbFirst = true)
            : base(bank, msbFirst)
        {
            // Checked only here: a 12-bit bank is accepted, while a 10-bit bank throws.
            if (bank.SizeInBits() % 4 != 0)
            {
                throw new ArgumentException("BinaryCodedDecimalInterpreter must use a multiple of 4 bits, (bank with " + bank.SizeInBits() + " bits passed to constructor)");
            }
        }

        /// <see cref="INumberInterpreter.Set(uint)"/>
        public void Set(uint value)
        {
            var bcdValue = Conversions.UInt32ToBinaryCodedDecimal(value);
            // Only the low SizeInBits bits of the converted value are kept, and a bank wider than
            // 32 bits throws here.
            var values = Bank.UintToBitArray(bcdValue, bank.SizeInBits());
            values = ToImageBitOrder(values);
            bank.SetBits(values);
        }

        /// <see cref="INumberInterpreter.Get"/>
        public uint Get()
        {
            var values = bank.GetBits();

            values = ToLocalBitOrder(values);

            var value = Bank.BitArrayToUint(values, values.Length);
            var actualValue = Conversions.BinaryCodedDecimalToUInt32(value);
            return actualValue;
        }
    }
}
