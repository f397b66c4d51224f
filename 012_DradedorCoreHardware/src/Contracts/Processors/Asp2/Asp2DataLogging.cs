/*
 * Builds derived usage statistics from a raw data-logging read-out and the configuration that
 * produced it. The constructor stores the raw record and runs ComputeValues once, which fills
 * every private-set property. ComputeValues first works out the logging duration in days, because
 * every counter it builds receives that value. It then builds the optional coil logging, a
 * ProgramDataLogging for each configured program number from 1 to 4, the total processor operation
 * time, and finally ConfigurationDataLogging from all of those. The expression-bodied properties
 * read the raw segments directly, with no conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Contracts.Processors.Asp2
{
    public class Asp2DataLogging
    {
        /// <summary>
        /// Filled only by ComputeValues, in ascending program number; the public property exposes
        /// it read-only.
        /// </summary>
        private readonly List<ProgramDataLogging> programDataLoggings = new List<ProgramDataLogging>();

        public Asp2DataLogging(
            ConfigurationDescription configurationDescription,
            RawDataLogging rawDataLogging)
        {
            RawDataLogging = rawDataLogging;
            // Must run after RawDataLogging is set; until it returns, the private-set properties
            // keep their default values.
            ComputeValues(configurationDescription, rawDataLogging);
        }

        public RawDataLogging RawDataLogging { get; }

        public bool RepairableErrorDetected =>
            RawDataLogging.SegmentSystemEeprom.ErrorDetectedPleaseFix;

        public bool PermanentErrorDetected =>
            RawDataLogging.SegmentSystemEeprom.ErrorDetectedCannotFix;

        public int NumberOfBoots =>
            RawDataLogging.SegmentAlways.NumberBoot;

        public int LastChargingState =>
            RawDataLogging.SegmentAlways.LastCurrentStateOfCharge;

        public int ChargingCycles =>
            RawDataLogging.SegmentAlways.ChargingCycles;

        public OperatingCounter NumberOfBootsSinceLastReset { get; private set; }

        public OperationTimeCounter ProcessorOperationTimeSinceLastReset { get; private set; }

        public IReadOnlyList<ProgramDataLogging> ProgramDataLoggings => programDataLoggings;

        public ConfigurationDataLogging ConfigurationDataLogging { get; private set; }

        public OperationTimeCounter ProcessorOperationTime { get; private set; }

        public double LoggingDurationDays { get; private set; }

        private void ComputeValues(ConfigurationDescription configuration, RawDataLogging rawDataLog)
        {
            // Both stay empty unless coil logging is enabled, and the disconnected time also needs
            // the coil record to hold a switched-off time.
            Optional<DlCoilDataLogging> dlCoilDataLog = Optional<DlCoilDataLogging>.Empty;
            Optional<OperationTimeCounter> implantDisconnectedTime = Optional<OperationTimeCounter>.Empty;

            // Computed before any counter, since each counter below is built with it.
            LoggingDurationDays =
                CalculateLoggingDurationDays(configuration.CreationTime, rawDataLog.ReadTimestamp);

            if (configuration.IsDataLoggingEnabledForCoil)
            {
                dlCoilDataLog =
                    new DlCoilDataLogging(
                    rawDataLog.SegmentSwitchable,
                    LoggingDurationDays);

                if (dlCoilDataLog.Value.DCoilTSwitchedOffTime.HasValue)
                {
                    implantDisconnectedTime =
                        new OperationTimeCounter(
                        dlCoilDataLog.Value.DCoilTSwitchedOffTime.Value.Count,
                        null,
                        LoggingDurationDays);
                }
            }

            // Passed a null total, unlike the per-feature counters, which are measured against a
            // usage count.
            ProcessorOperationTimeSinceLastReset =
                new OperationTimeCounter(
                    rawDataLog.SegmentSwitchable.DataTimeLastSession,
                    null,
                    LoggingDurationDays);

            NumberOfBootsSinceLastReset =
                new OperatingCounter(
                    rawDataLog.SegmentSwitchable.NumberBootsRes,
                    LoggingDurationDays);

            // Program numbers run from 1 to 4. Numbers missing from ProgramDescriptions are
            // skipped, so the list can hold fewer than four entries. SegmentSwitchableSetting is
            // indexed by the same program number.
            for (var i = 1; i < 5; i++)
            {
                if (configuration.ProgramDescriptions.ContainsKey(i))
                {
                    var programDataLogging =
                        new ProgramDataLogging(
                        i,
                        configuration.ProgramDescriptions[i],
                        rawDataLog.SegmentAlways,
                        rawDataLog.SegmentSwitchableSetting[i],
                        LoggingDurationDays);

                    programDataLoggings.Add(programDataLogging);
                }
            }

            // Evaluates to 0 when no program is configured.
            var programDataLoggingTotal = ProgramDataLoggings.Sum(p => p.Usage.Count);

            // When the coil reports a switched-off time, that time is added to program usage. For
            // example, 120 + 300 gives a count of 420; without it the count is just 300.
            ProcessorOperationTime = implantDisconnectedTime.HasValue ?
                (new OperationTimeCounter(
                implantDisconnectedTime.Value.Count + programDataLoggingTotal,
                null,
                LoggingDurationDays)) :
                (new OperationTimeCounter(
                programDataLoggingTotal,
                null,
                LoggingDurationDays));

            // ProcessorOperationTime.Count becomes the reference total for the per-program usage
            // shares and the feature shares.
            ConfigurationDataLogging = new ConfigurationDataLogging(
                ProgramDataLoggings,
                LoggingDurationDays,
                ProcessorOperationTime.Count,
                programDataLoggingTotal,
                implantDisconnectedTime,
                dlCoilDataLog);
        }

        /// <summary>
        /// Returns the whole-day difference between the two dates' midnights, and never less than
        /// 1.0. For example, a start at 23:00 on day 3 and an end at 01:00 on day 5 gives 2. Both
        /// times on the same day give 0, which is raised to 1. An unset start (MinValue) or a start
        /// after the end also gives 1.
        /// </summary>
        private static double CalculateLoggingDurationDays(DateTime startDate, DateTime endDate)
        {
            if (startDate == DateTime.MinValue || startDate > endDate)
            {
                return 1.0;
            }

            var loggingDuration = (endDate.Date - startDate.Date).TotalDays;
            return loggingDuration < 1.0 ? 1.0 : loggingDuration;
        }
    }
}
