/*
 * Exposes one bit of a parent bank as a boolean field, reading and writing it through the bank's
 * single-bit accessors. CreateArray builds count such fields against the same parent, in index
 * order.
 */
namespace Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field
{
    public class BoolField : Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank
    {
        public BoolField(Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank parent, bool defaultValue = false)
            : base(parent)
        {
            // The one-bit width is requested before Set, so the default is written into a field
            // that already has its size.
            IncreaseSize(1);
            Set(defaultValue);
        }

        public void Set(bool value)
        {
            SetBit(value);
        }

        public bool Get()
        {
            return GetBit();
        }

        public static BoolField[] CreateArray(Bank parent, int count, bool defaultValue = false)
        {
            BoolField[] fields = new BoolField[count];
            for (int i = 0; i < count; ++i)
                fields[i] = new BoolField(parent, defaultValue);
            return fields;
        }
    }
}
