/*
 * One-bit bank field. The constructor reserves a single bit and writes the default, which Set and
 * Get then replace and read.
 */
namespace Dradedor.Core.Hardware.Processors.Banks.Field
{
    public class BoolField : Bank
    {
        public BoolField(Bank parent, bool value = false)
            : base(parent)
        {
            IncreaseSize(1);
            this.Set(value);
        }

        public void Set(bool value)
        {
            SetBit(value);
        }

        public bool Get()
        {
            return GetBit();
        }
    }
}
