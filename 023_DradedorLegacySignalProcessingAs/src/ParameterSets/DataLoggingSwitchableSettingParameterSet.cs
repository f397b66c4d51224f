using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field;
using Dradedor.Legacy.SignalProcessing.Asp2.FixedPointArithmetic;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
    /// <summary>
    /// Parameter Set for the data logging switchable settings.
    /// </summary>
    /// <example>
    /// <code>
    /// DataLoggingSwitchableSettingParameterSet accept = new DataLoggingSwitchableSettingParameterSet();
    /// accept.Time.Set(100);   // Set time
    /// </code>
    /// </example>
    public class DataLoggingSwitchableSettingParameterSet : Bank
    {
        #region Class constructors
        /// <summary>
        /// Class constructor
        /// </summary>
        public DataLoggingSwitchableSettingParameterSet()
            : base(null)
        {

            // Fields are laid out in the order they are constructed, so reordering these lines
            // moves every later counter and changes the bank image and its checksum.
            Time = new UnsignedIntField(this, 24);
            // Nine 24-bit counters, one per volume area 0 to 8, matching the documented range.
            TimeVolumeArea = UnsignedIntField.CreateArray(this, 9, 24);
            TimeThresholdArea = UnsignedIntField.CreateArray(this, 9, 24);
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
            // Seven weighted power-estimation areas here versus eight classification classes
            // below; the counts are part of the layout and must match the device image.
            PowerEstimationWeightedArea = UnsignedIntField.CreateArray(this, 7, 24);
            ClassificationClassArea = UnsignedIntField.CreateArray(this, 8, 24);
            // Signed 24-bit fixed-point value, with 16 of its bits going to the format's second
            // parameter, starting at 0.0.
            BatteryConsumptionMilliWatts = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 16), 0.0, true);
            // The CRC is created last so it follows every data field; 138 is the covered length
            // given to the checksum and must be updated whenever a field is added, removed or
            // resized above.
            Crc16CcittChecksum crc = new Crc16CcittChecksum(this, 0, 138, 0x1021, 0xffff);

        }
        #endregion

        #region Parameter Set Fields
        #region Time Fields
        /// <summary>
        /// Time
        /// </summary>
        public readonly UnsignedIntField Time;
        /// <summary>
        /// Time in Volume Area 0-8 (updated after every EOW)
        /// </summary>
        public readonly UnsignedIntField[] TimeVolumeArea;
        /// <summary>
        /// Time in Threshold Area 0-8 (updated after every EOW)
        /// </summary>
        public readonly UnsignedIntField[] TimeThresholdArea;
        #endregion
        #region Wireless Activity
        /// <summary>
        /// Wireless Neural Response Activity
        /// </summary>
        public readonly UnsignedIntField WnrActivity;
        /// <summary>
        /// XMS Telemetry Activity
        /// </summary>
        public readonly UnsignedIntField UartActivity;
        /// <summary>
        /// SMS activity (ABF/SIF - system information framing)
        /// </summary>
        public readonly UnsignedIntField AbfActivity;
        /// <summary>
        /// Data Acquisition Interface Activity
        /// </summary>
        public readonly UnsignedIntField DaiActivity;
        #endregion
        #region Remote Control commands array
        /// <summary>
        /// RC Commands by Setting (system_setting)
        /// </summary>
        public readonly UnsignedIntField RcCommandSetting;
        /// <summary>
        /// RC Commands by Sound Mic (S_mic)
        /// </summary>
        public readonly UnsignedIntField RcCommandSMic;
        /// <summary>
        /// RC Commands by Coil Sound (S_coil)
        /// </summary>
        public readonly UnsignedIntField RcCommandSCoil;
        /// <summary>
        /// RC Commands by Volume (volume offset)
        /// </summary>
        public readonly UnsignedIntField RcCommandVolume;
        /// <summary>
        /// RC Commands by Threshold (threshold offset)
        /// </summary>
        public readonly UnsignedIntField RcCommandThreshold;
        #endregion
        #region Sound Time
        /// <summary>
        /// Time by Coil Sound (time in S_coil state)
        /// </summary>
        public readonly UnsignedIntField TimeSCoil;
        /// <summary>
        /// Time by Sound Mic (time in S_mic state)
        /// </summary>
        public readonly UnsignedIntField TimeSMic;
        #endregion
        #region Quality of Life
        /// <summary>
        /// Time in Eveluated Sound Area (time in quality-of-life sound
        /// area for quality-of-life sound inputs). Includes frame overwrite
        /// </summary>
        public readonly UnsignedIntField[] PowerEstimationWeightedArea;
        /// <summary>
        /// Accumulated Time In Sound Areas (time each day in each sound
        /// area, accumulates class with volume-change frame counts)
        /// </summary>
        public readonly UnsignedIntField[] ClassificationClassArea;
        #endregion
        #region Power
        /// <summary>
        /// Predicted Battery Consumption MilliWatts - the average milliwatts (mW) as predicted by
        /// the current software.
        /// </summary>
        public readonly FixedPointNumberField BatteryConsumptionMilliWatts;
        #endregion

        #endregion

    }
}
