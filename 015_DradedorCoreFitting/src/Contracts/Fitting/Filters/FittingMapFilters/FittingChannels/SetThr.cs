using System;
using Dradedor.Core.Fitting.Contracts.FittingMaps;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters.FittingChannels
{
    /// <summary>
    /// Sets the threshold directly, which is only allowed when the map has no threshold-to-MCL
    /// lock.
    /// </summary>
    public class SetThr : FittingChannelBaseFilter
    {
        private readonly double newThr;
        public SetThr(double newThr)
        {
            this.newThr = newThr;
        }

        public override FittingChannel Apply(FittingChannelParams input)
        {
            Disassemble(input.FittingChannel);

            // Cannot be modified if locked
            if (input.FittingMap.ThrToMclLockPercentage.HasValue)
                throw new ArgumentException("Unable to set the threshold for a fittng mpa where the threshold is locked to MCL");

            thr = newThr;

            // All output parameters must be set - some may be carried over from input.
            return Assemble();
        }
    }
}
