using System.Linq;
using Dradedor.Core.Fitting.Contracts.FittingMaps;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters
{
    public class OrderFittingChannelsByCentreFrequency : FittingMapFilterBase
    {
        public override FittingMap Apply(FittingMap input)
        {
            Disassemble(input);
            // OrderBy is stable, so channels with the same centre, e.g. 200..600 and 300..500
            // (both 400), keep their order.
            fittingChannels = fittingChannels
                .OrderBy(c => (c.FrequencyBand.LowerFrequency + c.FrequencyBand.UpperFrequency) / 2).ToList();
            return Assemble();
        }
    }

    /// <summary>
    /// Closes gaps and overlaps between neighbours: each band starts where the one before it ends.
    /// </summary>
    public class LinkFrequencyBands : FittingMapFilterBase
    {
        public override FittingMap Apply(FittingMap input)
        {
            Disassemble(input);
            // Starts at 1, so the first band keeps its lower edge and every band keeps its upper
            // one: 100..300 then 350..600 becomes 100..300, 300..600. Channel order decides which
            // band feeds which.
            for (var i = 1; i < fittingChannels.Count; i++)
            {
                var c = fittingChannels[i];
                fittingChannels[i] = new FittingChannel(c.ElectrodeChannelIndex, c.IsFineStructure, c.Stimulation,
                    new FrequencyBand(fittingChannels[i - 1].FrequencyBand.UpperFrequency, c.FrequencyBand.UpperFrequency));
            }
            return Assemble();
        }
    }
}
