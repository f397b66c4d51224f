/*
 * Immutable record of one acoustic channel's processing settings, assigned once by the constructor
 * and exposed through read-only properties.
 */
namespace Dradedor.Core.Fitting.Contracts.FittingMaps
{
  public class AcousticChannel
  {
    /// <summary>
    /// Copies each argument into its property as given, without range checks; the frequency and the
    /// two ratios are doubles, while the times, thresholds, gains and maximum output are whole
    /// numbers.
    /// </summary>
    public AcousticChannel(
      double centerFrequency,
      int attackTimeMilliseconds,
      int releaseTimeMilliseconds,
      int expansionThreshold,
      double expansionRatio,
      int gain,
      int targetGain,
      int desiredGain,
      int compressionThreshold,
      double compressionRatio,
      int maximumOutput
      )
    {
      CenterFrequency = centerFrequency;
      AttackTimeMilliseconds = attackTimeMilliseconds;
      ReleaseTimeMilliseconds = releaseTimeMilliseconds;
      ExpansionThreshold = expansionThreshold;
      ExpansionRatio = expansionRatio;
      Gain = gain;
      TargetGain = targetGain;
      DesiredGain = desiredGain;
      CompressionThreshold = compressionThreshold;
      CompressionRatio = compressionRatio;
      MaximumOutput = maximumOutput;
    }

    /// <summary>
    /// Get-only, like every property here, so a channel cannot change after construction.
    /// </summary>
    public double CenterFrequency { get; }

    public int AttackTimeMilliseconds { get; }

    public int ReleaseTimeMilliseconds { get; }

    public int ExpansionThreshold { get; }

    public double ExpansionRatio { get; }

    public int Gain { get; }

    public int TargetGain { get; }

    public int DesiredGain { get; }

    public int CompressionThreshold { get; }

    public double CompressionRatio { get; }

    public int MaximumOutput { get; }
  }
}
