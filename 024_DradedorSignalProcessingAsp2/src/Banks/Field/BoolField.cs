/*
 * A one-bit field inside a parent bank. The constructor grows the field by one bit and writes the
 * initial value, and Set and Get map a bool onto that bit.
 */
using Dradedor.SignalProcessing.Asp2.Banks;

namespace Dradedor.SignalProcessing.Asp2.Banks.Field
{
    public class BoolField : Bank
    {
        public BoolField(Bank parent, bool value = false) : base(parent)
        {
            IncreaseSize(1);
            Set(value);
        }

        public void Set(bool value)
        {
            SetBit(value);
        }

        public bool Get()
        {
            return GetBit();
        }

        /// <summary>
        /// Builds count separate one-bit fields under the same parent, each starting at defVal. A
        /// count of zero gives an empty array.
        /// </summary>
        public static BoolField[] CreateArray(Bank parent, int count, bool defVal = false)
        {
            var ret = new BoolField[count];
            for (var i = 0; i < count; i++)
                ret[i] = new BoolField(parent, defVal);
            return ret;
        }
    }
}
