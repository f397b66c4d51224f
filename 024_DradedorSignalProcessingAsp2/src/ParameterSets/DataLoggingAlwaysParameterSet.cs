using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.Banks.Field;
using Dradedor.SignalProcessing.Asp2.FixedPointArithmetic;

namespace Dradedor.SignalProcessing.Asp2.ParameterSets
{
    /// <summary>
    /// Parameter set to log events which occur periodically, regardless of the device state. The content is cleared on
    /// software updates, but not on power cycling.
    /// </summary>
    public class DataLoggingAlwaysParameterSet : Bank
    {
        /// <summary>
        /// The system time in number of mu-time updates (ASIC timer 5 seconds).
        /// </summary>
        public readonly UnsignedIntField MasterTime;

        /// <summary>
        /// The total number of reboots.
        /// </summary>
        public readonly UnsignedIntField NumberBoot;

        /// <summary>
        /// 2D array of fixed point number fields for long term power estimation (LTPE).
        /// </summary>
        /// <remarks>
        /// <para>
        /// In cochlear devices, the device can generate stimulation outputs even when there is no external power supply,
        /// using the battery. The device has to report how much is battery consumed until the battery will be discharged
        /// completely (battery lifetime).
        /// </para>
        /// <para>
        /// This array of parameters stores power consumption for the long term power estimation (LTPE). Currently, the power
        /// consumption doesn't say an absolute value of electric power, it just references arbitrary power consumption
        /// unit. Absolute electric power values are calculated in instances of charged/empty battery backend, where all
        /// these values are translated to real power consumption in miliampere-hours.
        /// </para>
        /// <para>
        /// The arrays has the following fields:<br/>
        /// 1) stimState - state of cochlear stimulation, where power consumption occur
        /// 2) powFreq - frequency of power supply module
        /// 3) batTemp - battery temperature, since temperature has big effect on power consumption of the power supply
        /// 4) powLev - power level of the device
        /// </para>
        /// </remarks>
        public readonly FixedPointNumberField[][] LongTermPowerEstimationSetting;

        /// <summary>
        /// The last state of charge.
        /// </summary>
        public readonly UnsignedIntField LastCurrentStateOfCharge;

        /// <summary>
        /// The total number of charging cycles.
        /// </summary>
        public readonly UnsignedIntField ChargingCycles;

        /// <summary>
        /// Initializes a new instance of the DataLoggingAlwaysParameterSet class.
        /// </summary>
        public DataLoggingAlwaysParameterSet() : base(null)
        {
            // Both counters are 24 bits wide, so they hold values up to 16,777,215.
            this.MasterTime = new UnsignedIntField(this, 24);
            this.NumberBoot = new UnsignedIntField(this, 24);

            // This is an unsigned fixed-point format of 24 + 24 = 48 bits, shared by all 20 LTPE
            // fields.
            FixedPointNumberFormat numberFormat = new UnsignedFixedPointNumberFormat(24 + 24, 1);
            // The grid is 5 x 4 entries of 48 bits each, which is 960 bits, created row by row in
            // the bank layout.
            this.LongTermPowerEstimationSetting = new FixedPointNumberField[5][];
            for (int i = 0; i < 5; i++)
            {
                this.LongTermPowerEstimationSetting[i] = new FixedPointNumberField[4];
                for (int j = 0; j < 4; j++)
                    this.LongTermPowerEstimationSetting[i][j] = new FixedPointNumberField(this, numberFormat, 0);
            }

            // The extra arguments 0 and 100 are passed only here, which suggests a 0..100 range
            // for the state of charge.
            this.LastCurrentStateOfCharge = new UnsignedIntField(this, 24, 0, 100);
            this.ChargingCycles = new UnsignedIntField(this, 24);

            // The checksum is CRC-16/CCITT with polynomial 0x1021 and initial value 0xFFFF. It is
            // created last so that it sits after the data it protects, and its range arguments are
            // 0 and 132.
            var c = new Crc16CcittChecksum(this, 0, 132, 0x1021, 0xFFFF);
        }
    }
}
