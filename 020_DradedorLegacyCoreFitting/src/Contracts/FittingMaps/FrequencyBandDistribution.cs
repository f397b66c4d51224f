/*
 * Stores a band collection with its distribution type and overall frequency limits, and builds a
 * lookup from electrode channel index to band once, in the constructor.
 */
using System.Collections.Generic;
using Dradedor.Legacy.Core.CommonTypes;

namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps
{
    public class FrequencyBandDistribution
    {
        public FrequencyBandDistribution(
            FrequencyBandDistributionType type,
            double minimumOfLowerFrequencies,
            double maximumOfUpperFrequencies,
            IReadOnlyCollection<FrequencyBand> bands)
        {
            Type = type;
            // The overall limits are stored as passed in, not computed from the bands.
            MinimumOfLowerFrequencies = minimumOfLowerFrequencies;
            MaximumOfUpperFrequencies = maximumOfUpperFrequencies;
            Bands = bands;

            // The lookup is filled once here, so later changes to the collection behind Bands are
            // not seen in BandsByElectrodeChannelIndex.
            var bandsByElectrodeChannelIndex = new Dictionary<byte, FrequencyBand>();

            foreach (var band in Bands)
            {
                // The indexer overwrites, so on a duplicate index the last band wins: two bands
                // for channel 3, 100 to 500 and then 600 to 900, leave only the second in the
                // lookup, while Bands still holds both.
                bandsByElectrodeChannelIndex[band.ElectrodeChannelIndex] = band;
            }

            BandsByElectrodeChannelIndex = bandsByElectrodeChannelIndex;
        }

        public FrequencyBandDistributionType Type { get; }
        public double MinimumOfLowerFrequencies { get; }
        public double MaximumOfUpperFrequencies { get; }
        public IReadOnlyCollection<FrequencyBand> Bands { get; }
        public IReadOnlyDictionary<byte, FrequencyBand> BandsByElectrodeChannelIndex { get; } 
    }
}   
