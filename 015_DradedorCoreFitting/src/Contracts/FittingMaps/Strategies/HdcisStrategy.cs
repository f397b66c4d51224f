/*
 * Describes an Hdcis strategy in sequential mode. It adds no settings and passes its optional
 * arguments to the base unchanged; the defaults are rate 2000, biphasic pulses and inter-phase gap
 * 2.1E-6.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Fitting.Contracts.FittingMaps.Strategies {
  public class HdcisStrategy : Strategy {
    public HdcisStrategy(bool isMaxStimulationRateUsed = true, double stimulationRate = 2000, PulseShape pulseShape = PulseShape.Biphasic, double interPhaseGap = 2.1E-6, Optional<StimulationCalculationResults> stimulationCalculationResults = default) : base(StrategyType.Hdcis, StimulationMode.Sequential, isMaxStimulationRateUsed, stimulationRate, pulseShape, interPhaseGap, stimulationCalculationResults) {
    }
  }
}
