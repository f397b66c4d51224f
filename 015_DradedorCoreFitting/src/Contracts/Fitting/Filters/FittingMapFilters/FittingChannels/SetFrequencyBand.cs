/*
 * Replaces one channel's frequency band after checking it against the limits of the map's
 * hardware. Apply disassembles the input channel into the inherited fields, validates the new
 * band, then overwrites only the two frequency fields and assembles a new channel, so the index,
 * fine-structure flag and stimulation pass through unchanged.
 */
using System;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Fitting.Contracts.Fitting.Filters.HardwareData;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters.FittingChannels
{
    public class SetFrequencyBand : FittingChannelBaseFilter
    {
        private readonly FrequencyBand newFrequencyBand;
        public SetFrequencyBand(FrequencyBand newFrequencyBand)
        {
            this.newFrequencyBand = newFrequencyBand;
        }

        public override FittingChannel Apply(FittingChannelParams input)
        {
            Disassemble(input.FittingChannel);

            // The limits come from the hardware description of the map that holds the channel, not
            // from the channel itself.
            var hardwareset = new HardwareSetData(input.FittingMap.HardwareDescription);

            // check new values within allowed ranges
            if (newFrequencyBand.LowerFrequency < hardwareset.MinimumLowerFrequency())
                throw new ArgumentException(string.Format("The lower frequency {0} is below the limit of {1}", newFrequencyBand.LowerFrequency, hardwareset.MinimumLowerFrequency()));
            // The comparisons are strict, so a bound equal to a limit passes: with a minimum of
            // 100, a lower frequency of 100 is accepted and 99.5 throws. When either check fails,
            // no channel is assembled.
            if (newFrequencyBand.UpperFrequency > hardwareset.MaximumUpperFrequency())
                throw new ArgumentException(string.Format("The upper frequency {0} is above the limit of {1}", newFrequencyBand.UpperFrequency, hardwareset.MaximumUpperFrequency()));

            lowerFrequency = newFrequencyBand.LowerFrequency;
            upperFrequency = newFrequencyBand.UpperFrequency;

            // All output parameters must be set - some may be carried over from input.
            return Assemble();
        }
    }
}
