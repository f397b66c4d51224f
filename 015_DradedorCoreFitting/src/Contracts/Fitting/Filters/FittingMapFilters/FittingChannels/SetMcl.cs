using Dradedor.Core.Fitting.Contracts.FittingMaps;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters.FittingChannels
{
    /// <summary>
    /// Sets the MCL and, when the map locks threshold to MCL, recomputes the threshold so the lock
    /// stays true.
    /// </summary>
    public class SetMcl : FittingChannelBaseFilter
    {
        private readonly double newMcl;

        public SetMcl(double newMcl)
        {
            this.newMcl = newMcl;
        }

        public override FittingChannel Apply(FittingChannelParams input)
        {
            Disassemble(input.FittingChannel);

            mcl = newMcl;
            // E.g. MCL 500 with a 10 percent lock gives threshold 50; without a lock the threshold
            // is left as it was.
            if (input.FittingMap.ThrToMclLockPercentage.HasValue)
            {
                // In threshold-MCL locked mode, the threshold is calculated as a fraction of the MCL.
                thr = mcl * input.FittingMap.ThrToMclLockPercentage.Value/100d;
            }

            // All output parameters must be set - some may be carried over from input.
            return Assemble();
        }
    }
}
