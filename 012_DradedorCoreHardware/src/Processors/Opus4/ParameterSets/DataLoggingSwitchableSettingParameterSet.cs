/*
 * Defines a standalone logging bank of 24-bit time, activity and command counters, several counter
 * arrays and one signed fixed-point value. A CRC-16-CCITT checksum, created last, covers all of
 * them.
 */
using Dradedor.Core.Hardware.Processors.Banks;
using Dradedor.Core.Hardware.Processors.Banks.Field;
using Dradedor.Core.Utility.Common.FixedPointArithmetic;

namespace Dradedor.Core.Hardware.Processors.Opus4.ParameterSets
{
    public class DataLoggingSwitchableSettingParameterSet : Bank
    {
        public readonly UnsignedIntField Time;
        public readonly UnsignedIntField[] TimeVolumeArea;
        public readonly UnsignedIntField[] TimeThresholdArea;
        public readonly UnsignedIntField WnrActivity;
        public readonly UnsignedIntField UartActivity;
        public readonly UnsignedIntField AbfActivity;
        public readonly UnsignedIntField DaiActivity;
        public readonly UnsignedIntField RcCommandSetting;
        public readonly UnsignedIntField RcCommandSMic;
        public readonly UnsignedIntField RcCommandSCoil;
        public readonly UnsignedIntField RcCommandVolume;
        public readonly UnsignedIntField RcCommandThreshold;
        public readonly UnsignedIntField TimeSCoil;
        public readonly UnsignedIntField TimeSMic;
        public readonly UnsignedIntField[] PowerEstimationWeightedArea;
        public readonly UnsignedIntField[] ClassificationClassArea;
        public readonly FixedPointNumberField BatteryConsumptionMilliWatts;

        public DataLoggingSwitchableSettingParameterSet() : base(null) // top-level parameter set: parent = null
        {
            Time = new UnsignedIntField(this, 24);
            // Nine 24-bit counters, 216 bits. TimeThresholdArea below has the same shape.
            TimeVolumeArea = CreateUnsignedIntFieldArray(9, 24);
            TimeThresholdArea = CreateUnsignedIntFieldArray(9, 24);
            WnrActivity = new UnsignedIntField(this, 24);
            UartActivity = new UnsignedIntField(this, 24);
            AbfActivity = new UnsignedIntField(this, 24);
            DaiActivity = new UnsignedIntField(this, 24);
            RcCommandSetting = new UnsignedIntField(this, 24);
            RcCommandSMic = new UnsignedIntField(this, 24);
            RcCommandSCoil = new UnsignedIntField(this, 24);
            RcCommandVolume = new UnsignedIntField(this, 24);
            RcCommandThreshold = new UnsignedIntField(this, 24);
            TimeSCoil = new UnsignedIntField(this, 24);
            TimeSMic = new UnsignedIntField(this, 24);

            // Seven counters here and eight in ClassificationClassArea. These counts enter the
            // checksum length directly.
            PowerEstimationWeightedArea = CreateUnsignedIntFieldArray(7, 24);

            ClassificationClassArea = CreateUnsignedIntFieldArray(8, 24);

            // This signed format is used only by BatteryConsumptionMilliWatts.
            FixedPointNumberFormat batteryConsumptionWholeBankFormat = new SignedFixedPointNumberFormat(24, 16);
            BatteryConsumptionMilliWatts = new FixedPointNumberField(this, batteryConsumptionWholeBankFormat);

            // The length 138 covers everything above. There are 45 counters of 24 bits plus the
            // fixed-point field: 46 × 24 = 1104 bits, which is 138 bytes. The length must be
            // updated whenever a field is added or resized.
            Crc16CcittChecksum wholeBankChecksum = new Crc16CcittChecksum(this, 0, 138, 0x1021, 0xFFFF);

        }
    }
}
