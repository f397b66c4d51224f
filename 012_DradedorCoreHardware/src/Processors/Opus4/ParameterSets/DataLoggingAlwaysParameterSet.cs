/*
 * Defines a standalone logging bank of 24-bit counters and a 5 × 4 table of fixed-point values,
 * closed by a CRC-16-CCITT checksum that is created last over the bytes before it.
 */
using Dradedor.Core.Hardware.Processors.Banks;
using Dradedor.Core.Hardware.Processors.Banks.Field;
using Dradedor.Core.Utility.Common.FixedPointArithmetic;

namespace Dradedor.Core.Hardware.Processors.Opus4.ParameterSets
{
    public class DataLoggingAlwaysParameterSet : Bank
    {
        public readonly UnsignedIntField MasterTime;
        public readonly UnsignedIntField NumberBoot;
        public readonly FixedPointNumberField[][] LongTermPowerEstimationSetting;
        public readonly UnsignedIntField LastCurrentStateOfCharge;
        public readonly UnsignedIntField ChargingCycles;

        public DataLoggingAlwaysParameterSet() : base(null) // top-level parameter set: parent = null
        {
            MasterTime = new UnsignedIntField(this, 24);
            NumberBoot = new UnsignedIntField(this, 24);
            // One format object is shared by all twenty table cells.
            FixedPointNumberFormat lastTimePropertyFormat = new UnsignedFixedPointNumberFormat(48, 1);
            LongTermPowerEstimationSetting = new FixedPointNumberField[5][];
            for (int row = 0; row < 5; row++)
            {
                LongTermPowerEstimationSetting[row] = new FixedPointNumberField[4];
                for (int column = 0; column < 4; column++)
                {
                    LongTermPowerEstimationSetting[row][column] = new FixedPointNumberField(this, lastTimePropertyFormat);
                }
            }
            LastCurrentStateOfCharge = new UnsignedIntField(this, 24, 0, 100);
            ChargingCycles = new UnsignedIntField(this, 24);
            // 0x1021 and 0xFFFF are the usual CCITT polynomial and start value. The length 132
            // matches the fields above: 2 × 24 + 20 × 48 + 2 × 24 = 1056 bits, which is 132 bytes.
            // Any field added above this line means raising that length.
            Crc16CcittChecksum wholeBankChecksum = new Crc16CcittChecksum(this, 0, 132, 0x1021, 0xFFFF);
        }
    }
}
