/*
 * Immutable stimulation levels MCL and THR, with phase duration, minimum phase duration and a rate
 * that defaults to 0. Each charge property multiplies its level by PhaseDuration; for example, Mcl
 * 500 with PhaseDuration 2.5e-5 gives MclCharge 0.0125.
 */
namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps
{
    public class Stimulation
    {
        public Stimulation(
            double mcl, 
            double thr, 
            double phaseDuration, 
            double minimumPhaseDuration,
            double rate = 0)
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
        public double Rate { get; }
        public double MclCharge => Mcl * PhaseDuration;
        public double ThrCharge => Thr * PhaseDuration;
    }
}
