/*
 * Immutable volume settings: a mode plus default, minimum and maximum values.
 */
using Dradedor.Core.CommonTypes;

namespace Dradedor.Core.Fitting.Contracts.FittingMaps
{
  public class Volume
  {
    /// <summary>
    /// The defaults give a linear mode at 75 within 0 to 100; values are stored without being
    /// compared to each other.
    /// </summary>
    public Volume(
      VolumeMode mode = VolumeMode.Linear,
      double defaultVolume = 75.0,
      double minimumVolume = 0.0,
      double maximumVolume = 100.0
      )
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
