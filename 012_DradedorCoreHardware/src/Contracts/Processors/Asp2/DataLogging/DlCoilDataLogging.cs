/*
 * Derives the coil switch-off event count and the switched-off time from the switchable segment.
 */
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging
{
    public class DlCoilDataLogging
    {
        internal DlCoilDataLogging(SegmentSwitchable switchable, double loggingDurationDays)
        {
            // A zero sum of the three state counters means nothing was logged, and both properties
            // then stay unassigned. The switched-off time adds power-off time to coil-off time and
            // excludes coil-on time; for example, 50 + 70 gives 120.
            if (switchable.DlCoilStatePowerOff + switchable.DlCoilStateCoilOn + switchable.DlCoilStateCoilOff != 0)
            {
                DCoilTSwitchOffEvents =
                    new OperatingCounter(switchable.DlCoilCoilOffEvents, loggingDurationDays);

                DCoilTSwitchedOffTime = new OperationTimeCounter(
                    switchable.DlCoilStatePowerOff +
                    switchable.DlCoilStateCoilOff,
                    null,
                    loggingDurationDays);
            }
        }

        public Optional<OperatingCounter> DCoilTSwitchOffEvents { get; }

        public Optional<OperationTimeCounter> DCoilTSwitchedOffTime { get; }
    }
}
