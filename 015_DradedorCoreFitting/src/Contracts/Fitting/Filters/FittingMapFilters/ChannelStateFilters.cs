using System.Linq;
using Dradedor.Core.Fitting.Contracts.ElectrodeChannels;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters
{
    /// <summary>
    /// Moves the channel with the given electrode index from the fitting channels to the disabled ones.
    /// </summary>
    public class DisableFittingChannel : FittingMapFilterBase
    {
        private readonly DisabledElectrodeChannel disabledChannel;

        public DisableFittingChannel(int channelIndex, ElectrodeChannelDisabledReason reason, Optional<string> reasonUserSpecified)
        {
            disabledChannel = new DisabledElectrodeChannel((byte)channelIndex, reason, reasonUserSpecified);
        }

        public override FittingMap Apply(FittingMap input)
        {
            Disassemble(input);
            fittingChannels.Remove(fittingChannels.Single(c => c.ElectrodeChannelIndex == disabledChannel.Index));
            fittingMapProperties.DisabledElectrodeChannels.Add(disabledChannel);
            return Assemble();
        }
    }

    /// <summary>
    /// Gives a disabled electrode channel back as a fitting channel with no stimulation and no band yet.
    /// </summary>
    public class EnableFittingChannel : FittingMapFilterBase
    {
        private readonly int channelIndex;

        public EnableFittingChannel(int channelIndex)
        {
            this.channelIndex = channelIndex;
        }

        public override FittingMap Apply(FittingMap input)
        {
            Disassemble(input);
            var disabled = fittingMapProperties.DisabledElectrodeChannels.Single(c => c.Index == channelIndex);
            fittingMapProperties.DisabledElectrodeChannels.Remove(disabled);
            fittingChannels.Add(new FittingChannel(disabled.Index, false, new Stimulation(0, 0, 0, 0, 0), new FrequencyBand(0, 0)));
            return Assemble();
        }
    }
}
