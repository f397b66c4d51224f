/*
 * Describes an Hdcis strategy that runs in parallel stimulation mode and carries two extra
 * coefficients.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Fitting.Contracts.FittingMaps.Strategies {
  public class HdcisParallelStrategy : Strategy {
    /// <summary>
    /// CicAlpha and CicBeta default to 0. The other defaults match the sequential strategies: rate
    /// 2000, biphasic pulses and inter-phase gap 2.1E-6.
    /// </summary>
    public HdcisParallelStrategy(bool isMaxStimulationRateUsed = true, double stimulationRate = 2000, PulseShape pulseShape = PulseShape.Biphasic, double interPhaseGap = 2.1E-6, Optional<StimulationCalculationResults> stimulationCalculationResults = default, double cicAlpha = 0, double cicBeta = 0) : base(StrategyType.HdcisParallel, StimulationMode.Parallel, isMaxStimulationRateUsed, stimulationRate, pulseShape, interPhaseGap, stimulationCalculationResults) {
      CicAlpha = cicAlpha;
      CicBeta = cicBeta;
    }

    public double CicAlpha { get; }
    public double CicBeta { get; }
  }
}
