/*
 * Models the EEPROM of one processor type on the Eeprom base class: the constructor fixes its
 * geometry and marks critical regions, and CreateAddress packs an 18-bit address and the operation
 * mode into three address bytes.
 */
using Welsarex.Priririo.Finetuner.Core.Common;
using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Eeproms
{
    /// <summary>
    /// Provides methods for client to access an actual hardware EEPROM in an Opus 4 processor.
    /// </summary>
    public class EepromOpus4 : Eeprom
    {
        /// <summary>
        /// Passes 262144 bytes (2^18, matching the 0x30000 mask in CreateAddress), 256-byte pages
        /// and a maximum write cycle time of 5 to the base.
        /// </summary>
        public EepromOpus4() : base(262144, 256, 5)
        {
            AddCriticalRegion(0x0, 113);
            AddCriticalRegion(0x100, 112);
            AddCriticalRegion(0x200, 33);
            AddCriticalRegion(0x3A0, 132);
            AddCriticalRegion(0x800, 35);
            AddCriticalRegion(0xB60, 134);
            AddCriticalRegion(0x2640, 135);
            AddCriticalRegion(0x3800, 137);
            AddCriticalRegion(0x3ba2, 139);
            AddCriticalRegion(0x3be0, 141);
            AddCriticalRegion(0x38200, 63);
            AddCriticalRegion(0x38400, 140);
            AddCriticalRegion(0x30000, 140);
        }

        public override void SetWriteProtect(bool protect)
        {
        }


        protected override byte[] CreateAddress(int address, OperationMode mode)
        {
            byte[] bytes = new byte[3];
            bytes[2] = (byte)(address & 0xff);
            bytes[1] = (byte)((address & 0xff00) >> 8);
            // For example, address 0x12345 gives the bytes 0xA2, 0x23, 0x45: bits 16 and 17 move
            // to bits 1 and 2 of the first byte, and Read then sets bit 0, giving 0xA3.
            bytes[0] = (byte)(((address & 0x30000) >> 15) | 0xa0);
            switch (mode)
            {
                case OperationMode.Read:
                    bytes[0] |= 0x1;
                    break;
                case OperationMode.Write:
                    break;
                default:
                    throw new ArgumentException();
            }

            return bytes;
        }

    }
}
