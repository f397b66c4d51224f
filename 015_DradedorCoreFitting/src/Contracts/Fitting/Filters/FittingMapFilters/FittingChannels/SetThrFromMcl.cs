using System;
using Dradedor.Core.Fitting.Contracts.FittingMaps;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters.FittingChannels
{
    /// <summary>
    /// Recomputes the threshold from the channel's current MCL, for use after the lock percentage
    /// changes.
    /// </summary>
    public class SetThrFromMcl: FittingChannelBaseFilter
    {
        public override FittingChannel Apply(FittingChannelParams input)
        {
            Disassemble(input.FittingChannel);

            // Must be locked 
            if (input.FittingMap.ThrToMclLockPercentage.HasValue)
            {
                // In threshold-MCL locked mode, the threshold is calculated as a fraction of the MCL.
                thr = mcl * input.FittingMap.ThrToMclLockPercentage.Value/100d;
            }
            else
            {
                // Without a lock percentage there is no ratio to apply, so the call is rejected
                // rather than leaving the threshold unchanged.
                throw new ArgumentException("Cannot set the threshold from MCL when the threshold is not locked to MCL.");
            }

            // All output parameters must be set - some may be carried over from input.
            return Assemble();
        }
    }
}
