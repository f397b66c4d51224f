/*
 * Derives one program's feature activity from its switchable-setting segment. Beamforming and
 * wind-noise-reduction activity become time counters measured against the program's usage count.
 * Each is present only when its feature flag is set. Every classification class-area value becomes
 * an operating counter over the logging duration.
 */
using System.Linq;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging
{
    public class AsmDataLogging
    {
        internal AsmDataLogging(
            SegmentSwitchableSetting switchableSetting,
            double loggingDurationDays,
            int programUsageCount,
            bool isAdaptiveBeamFormingEnbabled,
            bool isWindNoiseReductionEnabled)
        {
            // When the flag is false, the property is empty even if the raw segment holds an
            // activity value.
            AdaptiveBeamForming = isAdaptiveBeamFormingEnbabled ?
                new OperationTimeCounter(
                    switchableSetting.AbfActivity, programUsageCount,
                    loggingDurationDays) :
                Optional<OperationTimeCounter>.Empty;

            WindNoiseReduction = isWindNoiseReductionEnabled ?
                new OperationTimeCounter(
                    switchableSetting.WnrActivity, programUsageCount,
                    loggingDurationDays) :
                Optional<OperationTimeCounter>.Empty;

            // One counter per raw class-area entry, in the same order. ConfigurationDataLogging
            // sums these position by position across programs.
            ClassificationClassArea = switchableSetting.ClassificationClassArea
                .Select(c => new OperatingCounter(c, loggingDurationDays))
                .ToArray();
        }

        public Optional<OperationTimeCounter> AdaptiveBeamForming { get; }

        public Optional<OperationTimeCounter> WindNoiseReduction { get; }

        public OperatingCounter[] ClassificationClassArea { get; }
    }
}
