/*
 * Describes an HdcisGroup strategy. The constructor fixes the type and sequential mode, adds
 * nothing of its own, and passes its optional arguments to the base unchanged.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Fitting.Contracts.FittingMaps.Strategies {
  public class HdcisGroupStrategy : Strategy {
    public HdcisGroupStrategy(bool isMaxStimulationRateUsed = true, double stimulationRate = 2000, PulseShape pulseShape = PulseShape.Biphasic, double interPhaseGap = 2.1E-6, Optional<StimulationCalculationResults> stimulationCalculationResults = default) : base(StrategyType.HdcisGroup, StimulationMode.Sequential, isMaxStimulationRateUsed, stimulationRate, pulseShape, interPhaseGap, stimulationCalculationResults) {
    }
  }
}
