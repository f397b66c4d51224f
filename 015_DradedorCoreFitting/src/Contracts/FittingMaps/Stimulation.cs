/*
 * Immutable stimulation values for one channel, with charges derived from them.
 */
namespace Dradedor.Core.Fitting.Contracts.FittingMaps
{
  public class Stimulation
  {
    /// <summary>
    /// Rate defaults to 0.0 when omitted.
    /// </summary>
    public Stimulation(
      double mcl,
      double thr,
      double phaseDuration,
      double minimumPhaseDuration,
      double rate = 0.0
      )
    {
      Mcl = mcl;
      Thr = thr;
      PhaseDuration = phaseDuration;
      MinimumPhaseDuration = minimumPhaseDuration;
      Rate = rate;
    }

    public double Mcl { get; }

    public double Thr { get; }

    public double PhaseDuration { get; }

    public double MinimumPhaseDuration { get; }

    /// <summary>
    /// Recomputed on each read as Mcl times PhaseDuration; for example, Mcl 10 and PhaseDuration 2
    /// give 20, and ThrCharge works the same way with Thr.
    /// </summary>
    public double MclCharge => Mcl * PhaseDuration;

    public double ThrCharge => Thr * PhaseDuration;

    public double Rate { get; }

  }
}
