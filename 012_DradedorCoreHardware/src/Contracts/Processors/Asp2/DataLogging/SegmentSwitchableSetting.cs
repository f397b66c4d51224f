/*
 * Per-setting data logging segment holding logged time, volume and threshold area times, feature
 * activity counts, remote control command counts, power estimation and classification areas, and
 * battery consumption. Each of the five settings has its own primary and mirror address, chosen by
 * the setting index, and Time serves as the master time in Segment.Read. The public constructor
 * fills the primary copy from values, and the array getters return a new array on each call.
 * ProgramDataLogging turns these raw counts into counters with per-day averages.
 */
using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.Banks.Field;
using Dradedor.SignalProcessing.Asp2.ParameterSets;
using System.Collections.Generic;
using System.Linq;

namespace Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging
{
    public sealed class SegmentSwitchableSetting : Segment
    {
        /// <summary>
        /// These tables are indexed by setting, 0 to 4. Each primary lies 0x100 below its mirror,
        /// and consecutive settings are 0x200 apart.
        /// </summary>
        internal static readonly IReadOnlyList<int> PrimarySegmentAddresses = new[]
        {
            0x1F500, 0x1F700, 0x1F900, 0x1FB00, 0x1FD00
        };

        internal static readonly IReadOnlyList<int> MirrorSegmentAddresses = new[]
        {
            0x1F600, 0x1F800, 0x1FA00, 0x1FC00, 0x1FE00
        };

        /// <summary>
        /// Index into both address tables. It must be between 0 and 4; any other value fails when
        /// Read looks up the address.
        /// </summary>
        private readonly int setting;
        private readonly DataLoggingSwitchableSettingParameterSet primarySegment = new DataLoggingSwitchableSettingParameterSet();
        private readonly DataLoggingSwitchableSettingParameterSet mirrorSegment = new DataLoggingSwitchableSettingParameterSet();

        private DataLoggingSwitchableSettingParameterSet usedSegment;

        internal SegmentSwitchableSetting(int setting)
        {
            this.setting = setting;
            usedSegment = primarySegment;
        }

        public SegmentSwitchableSetting(int setting, int time, int[] timeVolumeArea, int[] timeThresholdArea, int wnrActivity, int uartActivity, int abfActivity, int daiActivity,
            int rcCommandSetting, int rcCommandSMic, int rcCommandSCoil, int rcCommandVolume, int rcCommandThreshold, int timeSCoil, int timeSMic, int[] powerEstimationWeightedArea,
            int[] classificationClassArea, double batteryConsumptionMilliWatts)
            : this(setting)
        {
            usedSegment.Time.Set(time);
            // Array inputs go through PopulateArray, so their length determines how many fields
            // are written.
            PopulateArray(timeVolumeArea, usedSegment.TimeVolumeArea);
            PopulateArray(timeThresholdArea, usedSegment.TimeThresholdArea);
            usedSegment.WnrActivity.Set(wnrActivity);
            usedSegment.UartActivity.Set(uartActivity);
            usedSegment.AbfActivity.Set(abfActivity);
            usedSegment.DaiActivity.Set(daiActivity);
            usedSegment.RcCommandSetting.Set(rcCommandSetting);
            usedSegment.RcCommandSMic.Set(rcCommandSMic);
            usedSegment.RcCommandSCoil.Set(rcCommandSCoil);
            usedSegment.RcCommandVolume.Set(rcCommandVolume);
            usedSegment.RcCommandThreshold.Set(rcCommandThreshold);
            usedSegment.TimeSCoil.Set(timeSCoil);
            usedSegment.TimeSMic.Set(timeSMic);
            PopulateArray(powerEstimationWeightedArea, usedSegment.PowerEstimationWeightedArea);
            PopulateArray(classificationClassArea, usedSegment.ClassificationClassArea);
            usedSegment.BatteryConsumptionMilliWatts.Set(batteryConsumptionMilliWatts);
        }

        public int Time => usedSegment.Time.Get();
        /// <summary>
        /// Each access builds a new array from the fields, so changing the result doesn't alter the
        /// segment.
        /// </summary>
        public int[] TimeVolumeArea => usedSegment.TimeVolumeArea.Select(tvm => tvm.Get()).ToArray();
        public int[] TimeThresholdArea => usedSegment.TimeThresholdArea.Select(tta => tta.Get()).ToArray();
        public int WnrActivity => usedSegment.WnrActivity.Get();
        public int UartActivity => usedSegment.UartActivity.Get();
        public int AbfActivity => usedSegment.AbfActivity.Get();
        public int DaiActivity => usedSegment.DaiActivity.Get();
        public int RcCommandSetting => usedSegment.RcCommandSetting.Get();
        public int RcCommandSMic => usedSegment.RcCommandSMic.Get();
        public int RcCommandSCoil => usedSegment.RcCommandSCoil.Get();
        public int RcCommandVolume => usedSegment.RcCommandVolume.Get();
        public int RcCommandThreshold => usedSegment.RcCommandThreshold.Get();
        public int TimeSCoil => usedSegment.TimeSCoil.Get();
        public int TimeSMic => usedSegment.TimeSMic.Get();
        public int[] PowerEstimationWeightedArea => usedSegment.PowerEstimationWeightedArea.Select(pewa => pewa.Get()).ToArray();
        public int[] ClassificationClassArea => usedSegment.ClassificationClassArea.Select(cca => cca.Get()).ToArray();
        public double BatteryConsumptionMilliWatts => usedSegment.BatteryConsumptionMilliWatts.Get();

        protected override Bank GetPrimarySegment()
        {
            return primarySegment;
        }

        protected override Bank GetMirrorSegment()
        {
            return mirrorSegment;
        }

        protected override int GetPrimarySegmentAddress()
        {
            return PrimarySegmentAddresses[setting];
        }

        protected override int GetMirrorSegmentAddress()
        {
            return MirrorSegmentAddresses[setting];
        }

        protected override int GetPrimarySegmentMasterTime()
        {
            // Time doubles as the master time, so when both copies parse, the one with more logged
            // time is used.
            return primarySegment.Time.Get();
        }

        protected override int GetMirrorSegmentMasterTime()
        {
            return mirrorSegment.Time.Get();
        }

        protected override void SetUsedSegment(bool useMirror)
        {
            usedSegment = useMirror ? mirrorSegment : primarySegment;
        }

        private void PopulateArray(int[] source, UnsignedIntField[] target)
        {
            // Copies element by element up to source.Length. A shorter source leaves the later
            // fields unchanged, a longer one throws IndexOutOfRangeException and a null source
            // throws NullReferenceException.
            for (int i = 0; i < source.Length; i++)
            {
                target[i].Set(source[i]);
            }
        }
    }
}
