/*
 * Wraps the five remote control command counts of one switchable-setting segment as
 * OperatingCounter instances with per-day averages, and adds one combined counter.
 */
namespace Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging
{
    public class RemoteControlDataLogging
    {
        internal RemoteControlDataLogging(SegmentSwitchableSetting switchableSetting, double loggingDurationDays)
        {
            RcCommandSCoil = new OperatingCounter(switchableSetting.RcCommandSCoil, loggingDurationDays);
            RcCommandSMic = new OperatingCounter(switchableSetting.RcCommandSMic, loggingDurationDays);
            RcCommandSetting = new OperatingCounter(switchableSetting.RcCommandSetting, loggingDurationDays);
            RcCommandVolume = new OperatingCounter(switchableSetting.RcCommandVolume, loggingDurationDays);
            RcCommandThreshold = new OperatingCounter(switchableSetting.RcCommandThreshold, loggingDurationDays);
            // The overall counter sums the five counts built above, so it has to be created after
            // them. For example, counts of 2, 5, 0, 3 and 10 give 20, which is 5 per day over 4
            // days.
            RcChangesOverall = new OperatingCounter(RcCommandSCoil.Count + RcCommandSetting.Count + RcCommandSMic.Count + RcCommandVolume.Count + RcCommandThreshold.Count, loggingDurationDays);
        }

        public OperatingCounter RcCommandSCoil { get; }
        public OperatingCounter RcCommandSMic { get; }
        public OperatingCounter RcCommandSetting { get; }
        public OperatingCounter RcCommandVolume { get; }
        public OperatingCounter RcCommandThreshold { get; }
        public OperatingCounter RcChangesOverall { get; }
    }
}
