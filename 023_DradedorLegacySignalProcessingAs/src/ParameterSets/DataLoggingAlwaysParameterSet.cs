/*
 * Defines a bank of logged values: two 24-bit counters, a 5 by 4 grid of unsigned fixed-point
 * values, two more 24-bit values and then a CRC-16-CCITT checksum. As with the other parameter
 * sets, creation order sets each field's position, so the checksum follows every data field.
 */
using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field;
using Dradedor.Legacy.SignalProcessing.Asp2.FixedPointArithmetic;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
    public class DataLoggingAlwaysParameterSet : Bank
    {
        public readonly UnsignedIntField MasterTime;
        public readonly UnsignedIntField NumberBoot;
        public readonly FixedPointNumberField[][] LongTermPowerEstimationSetting;
        public readonly UnsignedIntField LastCurrentStateOfCharge;
        public readonly UnsignedIntField ChargingCycles;

        /// <summary>
        /// base(null) creates this bank without a parent, unlike ControlParameterSet, which
        /// receives one.
        /// </summary>
        public DataLoggingAlwaysParameterSet(): base(null)
        {
            MasterTime = new UnsignedIntField(this, 24);
            NumberBoot = new UnsignedIntField(this, 24);
            // A single format object is shared by all 20 LongTermPowerEstimationSetting fields.
            FixedPointNumberFormat format = new UnsignedFixedPointNumberFormat(48, 1);
            this.LongTermPowerEstimationSetting = new FixedPointNumberField[5][];
            for (int i = 0; i < 5; i++)
            {
                this.LongTermPowerEstimationSetting[i] = new FixedPointNumberField[4];
                for (int j = 0; j < 4; j++)
                {
                    this.LongTermPowerEstimationSetting[i][j] = new FixedPointNumberField(this, format);
                }
            }
            this.LastCurrentStateOfCharge = new UnsignedIntField(this, 24, 0, 100);
            this.ChargingCycles = new UnsignedIntField(this, 24);
            // Created last, after all data fields. The argument 132 matches the data area in bytes
            // if each fixed-point field takes 48 bits: 4 x 24 + 20 x 48 = 1056 bits = 132 bytes.
            Crc16CcittChecksum NewMasterParameterSet_CrcCcitt = new Crc16CcittChecksum(this, 0, 132);


        }
    }
}
