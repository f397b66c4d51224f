using System;
using System.Linq;
using Dradedor.Core.Fitting.Contracts.FittingMaps;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters
{
    /// <summary>
    /// Charge to amplitude and phase duration: a phase shorter than its channel's minimum is
    /// lengthened to it, and the amplitudes lowered so that the charges stay the same.
    /// </summary>
    public class QtoAandPD : FittingMapFilterBase
    {
        public QtoAandPD(bool extrapolateChannels)
        {
        }

        public override FittingMap Apply(FittingMap input)
        {
            Disassemble(input);
            fittingChannels = fittingChannels.Select(c =>
            {
                var s = c.Stimulation;
                if (s.PhaseDuration >= s.MinimumPhaseDuration)
                    return c;
                var scale = s.PhaseDuration > 0 ? s.PhaseDuration / s.MinimumPhaseDuration : 1.0;
                return new FittingChannel(c.ElectrodeChannelIndex, c.IsFineStructure,
                    new Stimulation(s.Mcl * scale, s.Thr * scale, s.MinimumPhaseDuration, s.MinimumPhaseDuration, s.Rate), c.FrequencyBand);
            }).ToList();
            return Assemble();
        }
    }

    /// <summary>
    /// Keeps every threshold at or below its channel's MCL.
    /// </summary>
    public class MapAdjuster : FittingMapFilterBase
    {
        public override FittingMap Apply(FittingMap input)
        {
            Disassemble(input);
            fittingChannels = fittingChannels.Select(c => c.Stimulation.Thr <= c.Stimulation.Mcl ? c
                : new FittingChannel(c.ElectrodeChannelIndex, c.IsFineStructure,
                    new Stimulation(c.Stimulation.Mcl, c.Stimulation.Mcl, c.Stimulation.PhaseDuration, c.Stimulation.MinimumPhaseDuration, c.Stimulation.Rate),
                    c.FrequencyBand)).ToList();
            return Assemble();
        }
    }
}
