/*
 * Immutable pair of lower and upper band limits, stored as given without checking that the lower
 * lies below the upper.
 */
namespace Dradedor.Core.Fitting.Contracts.FittingMaps
{
  public class FrequencyBand
  {
    public FrequencyBand(
      double lowerFrequency,
      double upperFrequency
      )
    {
      this.LowerFrequency = lowerFrequency;
      this.UpperFrequency = upperFrequency;
    }

    public double LowerFrequency { get; }

    public double UpperFrequency { get; }
  }
}
