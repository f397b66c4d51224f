/*
 * Aggregates per-program loggings into configuration-wide totals. The Uart, Dai and remote-control
 * counters are summed through the two Sum overloads. The wind-noise-reduction and beamforming
 * totals are set only when at least one program has them, and are measured against the processor
 * operating count. Per-program usages are re-expressed against that same count. Classification
 * areas and power estimations are summed index by index with GroupSum.
 */
using System.Collections.Generic;
using System.Linq;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging
{
    public class ConfigurationDataLogging
    {
        internal ConfigurationDataLogging(
            IReadOnlyList<ProgramDataLogging> programDataLoggings,
            double loggingDurationDays,
            int processorOperatingCount,
            int programUsageTotal,
            Optional<OperationTimeCounter> implantDisconnectedTime,
            Optional<DlCoilDataLogging> dlCoilDataLogging)
        {
            ImplantDisconnectedTime = implantDisconnectedTime;
            DlCoilDataLogging = dlCoilDataLogging;

            ProgramUsageTotal =
                new OperationTimeCounter(programUsageTotal, null, loggingDurationDays);

            // ToArray selects the OperationTimeCounter overload, which needs a collection. The
            // remote-control selections stay plain sequences and go to the OperatingCounter
            // overload.
            Uart = Sum(
                programDataLoggings.Select(p => p.Uart).ToArray(), loggingDurationDays);
            Dai = Sum(
                programDataLoggings.Select(p => p.Dai).ToArray(), loggingDurationDays);
            RcCommandSMic = Sum(
                programDataLoggings.Select(p => p.RemoteControlDataLogging.RcCommandSMic), loggingDurationDays);
            RcCommandSetting = Sum(
                programDataLoggings.Select(p => p.RemoteControlDataLogging.RcCommandSetting), loggingDurationDays);
            RcChangesOverall = Sum(
                programDataLoggings.Select(p => p.RemoteControlDataLogging.RcChangesOverall), loggingDurationDays);
            RcCommandSCoil = Sum(
                programDataLoggings.Select(p => p.RemoteControlDataLogging.RcCommandSCoil), loggingDurationDays);

            // Programs without wind noise reduction are left out of the sum. If no program has it,
            // the property is never assigned.
            if (programDataLoggings.Any(p => p.AsmDataLogging.WindNoiseReduction.HasValue))
            {
                var windNoiseReductionTime = programDataLoggings
                    .Where(p => p.AsmDataLogging.WindNoiseReduction.HasValue)
                    .Sum(p => p.AsmDataLogging.WindNoiseReduction.Value.Count);

                WindNoiseReduction = new OperationTimeCounter(
                    windNoiseReductionTime, processorOperatingCount, loggingDurationDays);
            }

            // Follows the same rule as wind noise reduction: only programs with the feature count,
            // and the total is measured against the processor operating count.
            if (programDataLoggings.Any(p => p.AsmDataLogging.AdaptiveBeamForming.HasValue))
            {
                var adaptiveBeamFormingTime = programDataLoggings
                    .Where(p => p.AsmDataLogging.AdaptiveBeamForming.HasValue)
                    .Sum(p => p.AsmDataLogging.AdaptiveBeamForming.Value.Count);

                AdaptiveBeamForming = new OperationTimeCounter(
                    adaptiveBeamFormingTime, processorOperatingCount, loggingDurationDays);
            }

            // Produces one entry per program, in program order. For example, a usage of 300 is set
            // against an operating count of 420.
            ProgramUsages = programDataLoggings
                .Select(
                    p => new OperationTimeCounter(
                        p.Usage.Count, processorOperatingCount, loggingDurationDays))
                .ToList();

            // Every program's class-area array must be at least as long as the first program's
            // array, because GroupSum indexes each one by the first array's positions.
            ClassificationClassArea = GroupSum(
                programDataLoggings.Select(
                    p => p.AsmDataLogging.ClassificationClassArea).ToArray(), loggingDurationDays);

            PowerEstimations = GroupSum(
                programDataLoggings.Select(
                    p => p.PowerEstimationWeightedArea).ToArray(), loggingDurationDays);
        }

        public OperationTimeCounter ProgramUsageTotal { get; }

        public Optional<DlCoilDataLogging> DlCoilDataLogging { get; }

        public Optional<OperationTimeCounter> ImplantDisconnectedTime { get; }

        public OperationTimeCounter Uart { get; }

        public OperationTimeCounter Dai { get; }

        public Optional<OperationTimeCounter> WindNoiseReduction { get; }

        public Optional<OperationTimeCounter> AdaptiveBeamForming { get; }

        public OperatingCounter RcCommandSMic { get; }

        public OperatingCounter RcCommandSCoil { get; }

        public OperatingCounter RcCommandSetting { get; }

        public OperatingCounter RcChangesOverall { get; }

        public IList<OperationTimeCounter> ProgramUsages { get; }

        public IList<OperatingCounter> ClassificationClassArea { get; }

        public IList<OperatingCounter> PowerEstimations { get; }

        /// <summary>
        /// The counts are always summed. The totals are summed only when every counter has one;
        /// otherwise the result's total is null. For example, totals of 100 and 200 give 300, while
        /// 100 and null give null. An empty collection gives a count of 0 and a total of 0.
        /// </summary>
        private OperationTimeCounter Sum(
            IReadOnlyCollection<OperationTimeCounter> counters, double loggingDurationDays)
        {
            var count = counters.Sum(c => c.Count);
            int? total = null;

            if (counters.All(c => c.Total.HasValue))
            {
                total = counters.Sum(c => c.Total);
            }

            return new OperationTimeCounter(count, total, loggingDurationDays);
        }

        private OperatingCounter Sum(
            IEnumerable<OperatingCounter> counters, double loggingDurationDays)
        {
            return new OperatingCounter(counters.Sum(c => c.Count), loggingDurationDays);
        }

        /// <summary>
        /// Builds one counter per position of the first list, each holding the sum of that position
        /// across all lists. For example, [1,2] and [3,4] give [4,6]. At least one list is
        /// required, and extra entries in longer lists are ignored.
        /// </summary>
        private IList<OperatingCounter> GroupSum(
            IReadOnlyList<IReadOnlyList<OperatingCounter>> logs, double loggingDurationDays)
        {
            var sum = new List<OperatingCounter>();

            for (var i = 0; i < logs[0].Count; i++)
            {
                // Sum runs at once inside this iteration, so the lambda reads the current value of
                // i.
                sum.Add(new OperatingCounter(logs.Sum(p => p[i].Count), loggingDurationDays));
            }

            return sum;
        }
    }
}
