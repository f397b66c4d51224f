/*
 * Describes an Fs2 strategy that runs in parallel stimulation mode and carries two extra
 * coefficients.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Fitting.Contracts.FittingMaps.Strategies {
  public class Fs2ParallelStrategy : Strategy {
    /// <summary>
    /// CicAlpha and CicBeta default to 0. The shared defaults are rate 2000, biphasic pulses and
    /// inter-phase gap 2.1E-6, and none of these values are checked here.
    /// </summary>
    public Fs2ParallelStrategy(bool isMaxStimulationRateUsed = true, double stimulationRate = 2000, PulseShape pulseShape = PulseShape.Biphasic, double interPhaseGap = 2.1E-6, Optional<StimulationCalculationResults> stimulationCalculationResults = default, double cicAlpha = 0, double cicBeta = 0) : base(StrategyType.Fs2Parallel, StimulationMode.Parallel, isMaxStimulationRateUsed, stimulationRate, pulseShape, interPhaseGap, stimulationCalculationResults) {
      CicAlpha = cicAlpha;
      CicBeta = cicBeta;
    }

    public double CicAlpha { get; }
    public double CicBeta { get; }
  }
}
