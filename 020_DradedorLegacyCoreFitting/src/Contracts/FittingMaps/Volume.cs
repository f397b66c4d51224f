/*
 * Volume mode with default, minimum and maximum levels; with no arguments it is Custom with
 * default 75 inside 0 to 100, and all values are stored without checking that the default lies
 * between the bounds.
 */
using Dradedor.Legacy.Core.CommonTypes;

namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps
{
    public class Volume
    {
        public Volume(VolumeMode mode = VolumeMode.Custom, double defaultVolume = 75, double minimumVolume = 0, double maximumVolume = 100)
        {
            Mode = mode;
            Default = defaultVolume;
            Minimum = minimumVolume;
            Maximum = maximumVolume;
        }

        public VolumeMode Mode { get; }
        public double Default { get; }
        public double Minimum { get; }
        public double Maximum { get; }
    }
}
