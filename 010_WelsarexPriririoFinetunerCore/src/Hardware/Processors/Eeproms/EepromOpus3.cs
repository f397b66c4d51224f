/*
 * Sets up the base Eeprom for a 128 KiB part with 256-byte pages and a 5 ms pause per page write.
 * It also registers the ranges that writes must avoid and builds the three-byte address that the
 * base read and write paths send.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Eeproms
{
    public class EepromOpus3 : Eeprom
    {
        private const int c_cyMemoryAddressMax = 0x20000; // 128 KiB.
        private const int c_cyPageSize = 0x100; // 256 Byte
        private const int c_cyMaximumWriteCycleTimeMs = 5; // 5 milliseconds.

        public EepromOpus3()
            :base( c_cyMemoryAddressMax, c_cyPageSize, c_cyMaximumWriteCycleTimeMs )
        {
            // Each call blocks the inclusive range from address to address + count - 1; this one
            // covers 288 to 354. Write throws if any target byte falls inside a blocked range
            // while protection is enabled.
            AddCriticalRegion(0x0000 + 18 * 16, 67);
            AddCriticalRegion(0x0000 + 19 * 16, 67);
            AddCriticalRegion(0x0000 + 20 * 16, 149);
            AddCriticalRegion(0x0000 + 21 * 16, 33);
            AddCriticalRegion(15 * 0x0800, 151);
            AddCriticalRegion(15 * 0x0800 + 16 + 122, 134);
            AddCriticalRegion(13 * 0x1000 + 2 * 0x0100 + 3 * 0x0010, 35);
            AddCriticalRegion(13 * 0x1000 + 10 * 0x0100 + 3 * 0x0010, 154);
            AddCriticalRegion(0x00010000, 155);
            AddCriticalRegion(13 * 0x1000 + 11 * 0x0100 + 11 * 0x0010, 35);
        }

        public override void SetWriteProtect( bool protect )
        {
        }

        protected override byte[] CreateAddress(int address, OperationMode mode)
        {
            // Byte 0 puts address bit 16 into bit 1 on top of 0x90, and the mode then sets or
            // clears bit 0. For example, address 0x12345 gives 0x92, 0x23, 0x45 for Write and 0x93
            // first for Read.
            var i2CAddr = new byte[3];

            // Generate the first I2C address.
            i2CAddr[0] = (byte)((address & 0x00010000) >> 15 | 0x90);

            switch (mode)
            {
                case OperationMode.Read:
                    i2CAddr[0] |= 0x01;
                    break;
                case OperationMode.Write:
                    i2CAddr[0] &= 0xFe;
                    break;
                // Any OperationMode value other than Read or Write throws.
                default:
                    throw new System.ArgumentException();
            }

            // Generate the raw bytes of the address.
            i2CAddr[1] = (byte)((address & 0x0000FF00) >> 8);
            i2CAddr[2] = (byte)(address & 0xff);
            return i2CAddr;
        }
    }
}
