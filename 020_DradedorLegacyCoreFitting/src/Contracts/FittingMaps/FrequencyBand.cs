/*
 * Immutable frequency range for one electrode channel, looked up by its index in
 * FrequencyBandDistribution; both bounds are stored as given.
 */
namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps
{
    public class FrequencyBand
    {
        public FrequencyBand(byte electrodeChannelIndex, double lowerFrequency, double upperFrequency)
        {
            ElectrodeChannelIndex = electrodeChannelIndex;
            LowerFrequency = lowerFrequency;
            UpperFrequency = upperFrequency;
        }

        public byte ElectrodeChannelIndex { get; }
        
        public double LowerFrequency { get; }
        public double UpperFrequency { get; }
    }
}
