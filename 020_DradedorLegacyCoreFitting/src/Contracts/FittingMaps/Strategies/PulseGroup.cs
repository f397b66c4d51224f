/*
 * Group of channel indices with a played-channel count and a duration. Channels are copied into an
 * array, so NumberOfEvaluatedChannels is fixed at creation; it is not checked against
 * NumberOfPlayedChannels, so for example 4 channels may record 2 played.
 */
using System.Collections.Generic;
using System.Linq;

namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps.Strategies
{
    public class PulseGroup
    {
        public PulseGroup(IEnumerable<byte> channels, byte numberOfPlayedChannels, double duration)
        {
            Channels = channels.ToArray();
            NumberOfPlayedChannels = numberOfPlayedChannels;
            Duration = duration;
        }

        public IReadOnlyList<byte> Channels { get; }
        public int NumberOfEvaluatedChannels => Channels.Count;
        public byte NumberOfPlayedChannels { get; }
        public double Duration { get; }
    }
}
