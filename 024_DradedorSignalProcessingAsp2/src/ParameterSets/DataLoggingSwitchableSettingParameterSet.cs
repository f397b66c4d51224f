/*
 * Builds a data-logging parameter bank by creating, in a fixed sequence, unsigned counters and
 * areas, one signed fixed-point field and a CRC-16/CCITT checksum, handing each of them this bank
 * as owner.
 */
using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.Banks.Field;
using Dradedor.SignalProcessing.Asp2.FixedPointArithmetic;

namespace Dradedor.SignalProcessing.Asp2.ParameterSets {
    /// <summary>
    /// Callers reach the values through the readonly field objects, whose references never change
    /// after construction.
    /// </summary>
    public class DataLoggingSwitchableSettingParameterSet : Bank {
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

        /// <summary>
        /// Passes null to the base constructor, then creates every field in the body, so each one
        /// is handed this bank before the checksum is added.
        /// </summary>
        public DataLoggingSwitchableSettingParameterSet() : base(null) {
            this.Time = new UnsignedIntField(this, 24);
            // The four arrays hold 9, 9, 7 and 8 elements, built by CreateArray with the same
            // width argument of 24 as the single fields.
            this.TimeVolumeArea = UnsignedIntField.CreateArray(this, 9, 24);
            this.TimeThresholdArea = UnsignedIntField.CreateArray(this, 9, 24);
            this.WnrActivity = new UnsignedIntField(this, 24);
            this.UartActivity = new UnsignedIntField(this, 24);
            this.AbfActivity = new UnsignedIntField(this, 24);
            this.DaiActivity = new UnsignedIntField(this, 24);
            this.RcCommandSetting = new UnsignedIntField(this, 24);
            this.RcCommandSMic = new UnsignedIntField(this, 24);
            this.RcCommandSCoil = new UnsignedIntField(this, 24);
            this.RcCommandVolume = new UnsignedIntField(this, 24);
            this.RcCommandThreshold = new UnsignedIntField(this, 24);
            this.TimeSCoil = new UnsignedIntField(this, 24);
            this.TimeSMic = new UnsignedIntField(this, 24);
            this.PowerEstimationWeightedArea = UnsignedIntField.CreateArray(this, 7, 24);
            this.ClassificationClassArea = UnsignedIntField.CreateArray(this, 8, 24);
            // Unlike the other fields this one is signed, with a fixed-point format built from 24
            // and 16 and 0 as its last argument.
            this.BatteryConsumptionMilliWatts = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 16), 0);
            // The checksum is created last, after every data field, and kept in no member of this
            // class.
            new Crc16CcittChecksum(this, 0, 138);
        }
    }
}
