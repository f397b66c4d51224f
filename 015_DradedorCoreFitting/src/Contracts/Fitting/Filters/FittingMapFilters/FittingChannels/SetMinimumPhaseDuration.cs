/*
 * Replaces only the minimum phase duration of a channel; MCL, THR, phase duration, rate, band,
 * index and fine-structure flag are carried from the input channel into the new one.
 */
using Dradedor.Core.Fitting.Contracts.FittingMaps;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters.FittingChannels
{
    public class SetMinimumPhaseDuration : FittingChannelBaseFilter
    {
        private readonly double newMinimumPhaseDuration;

        public SetMinimumPhaseDuration(double newMinPhaseDuration)
        {
            newMinimumPhaseDuration = newMinPhaseDuration;
        }

        public override FittingChannel Apply(FittingChannelParams input)
        {
            Disassemble(input.FittingChannel);

            minimumPhaseDuration = newMinimumPhaseDuration;

            // All output parameters must be set - some may be carried over from input.
            return Assemble();
        }
    }
}
