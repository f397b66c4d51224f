/*
 * Builds per-program logging statistics from three sources: the program's description, this
 * program's row from the always segment's power estimate table, and the raw counters of one
 * switchable-setting segment. All of these are averaged over the same logging duration. Time
 * counts become OperationTimeCounter instances and event counts become OperatingCounter instances.
 * Remote control and ASM figures are handled by their own classes. Only code in this assembly can
 * build an instance, and it exposes derived values rather than the segments themselves.
 */
using Dradedor.Core.Utility.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging
{
    public class ProgramDataLogging
    {
        internal ProgramDataLogging(int programNumber, ProgramDescription programDescription, SegmentAlways always, SegmentSwitchableSetting switchableSetting, double loggingDurationDays)
        {
            ProgramNumber = programNumber;
            ProgramName = programDescription.ProgramName;
            FittingMapId = programDescription.FittingMapId;
            // programNumber indexes the five-row table from SegmentAlways, so it must be between 0
            // and 4. The getter builds a fresh copy, so Adc holds this program's four band values.
            Adc = always.LongTermPowerEstimationSetting[programNumber];
            // Every time counter in this class is given a null total, so Percent is always null
            // for these counters.
            Usage = new OperationTimeCounter(switchableSetting.Time, null, loggingDurationDays);
            Dai = new OperationTimeCounter(switchableSetting.DaiActivity, null, loggingDurationDays);
            Uart = new OperationTimeCounter(switchableSetting.UartActivity, null, loggingDurationDays);
            SCoilTime = new OperationTimeCounter(switchableSetting.TimeSCoil, null, loggingDurationDays);
            SMicTime = new OperationTimeCounter(switchableSetting.TimeSMic, null, loggingDurationDays);
            BatteryConsumptionMilliWatts = switchableSetting.BatteryConsumptionMilliWatts;
            RemoteControlDataLogging = new RemoteControlDataLogging(switchableSetting, loggingDurationDays);
            // AsmDataLogging receives Usage.Count, so Usage must be assigned before this line. It
            // also receives the beam forming and wind noise reduction flags.
            AsmDataLogging = new AsmDataLogging(switchableSetting, loggingDurationDays, Usage.Count, programDescription.IsAdaptiveBeamFormingEnabled, programDescription.IsWindNoiseReductionEnabled);
            // Sensitivity ranges exist only when AGC is enabled; otherwise the result is an empty
            // Optional, not an empty array.
            SensitivityTimeRange = programDescription.IsAgcEnabled
                ? switchableSetting.TimeThresholdArea.Select(t => new OperationTimeCounter(t, null, loggingDurationDays)).ToArray()
                : Optional<OperationTimeCounter[]>.Empty;
            VolumeTimeRange = switchableSetting.TimeVolumeArea.Select(t => new OperationTimeCounter(t, null, loggingDurationDays)).ToArray();
            // Power estimation areas are treated as event counts with per-day averages, not as
            // logged time.
            PowerEstimationWeightedArea = switchableSetting.PowerEstimationWeightedArea.Select(p => new OperatingCounter(p, loggingDurationDays)).ToArray();
        }

        public int ProgramNumber { get; }
        public string ProgramName { get; }
        public Guid FittingMapId { get; }
        public IReadOnlyList<double> Adc { get; }
        public OperationTimeCounter Usage { get; }
        public OperationTimeCounter Dai { get; }
        public OperationTimeCounter Uart { get; }
        public OperationTimeCounter SCoilTime { get; }
        public OperationTimeCounter SMicTime { get; }
        public OperatingCounter[] PowerEstimationWeightedArea { get; }
        public Optional<OperationTimeCounter[]> SensitivityTimeRange { get; }
        public OperationTimeCounter[] VolumeTimeRange { get; }
        public double BatteryConsumptionMilliWatts { get; }
        public RemoteControlDataLogging RemoteControlDataLogging { get; }
        public AsmDataLogging AsmDataLogging { get; }
    }
}
