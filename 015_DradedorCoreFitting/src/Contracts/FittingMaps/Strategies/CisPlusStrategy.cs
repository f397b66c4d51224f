/*
 * Strategy preset that always uses StrategyType.CisPlus and StimulationMode.Mp1, leaving only
 * rate, pulse and result settings to the caller.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Fitting.Contracts.FittingMaps.Strategies
{
  public class CisPlusStrategy : Strategy
  {
    /// <summary>
    /// Defaults: maximum rate used, rate 2000.0, biphasic pulses, inter-phase gap 2.1e-6 and no
    /// calculation results.
    /// </summary>
    public CisPlusStrategy(
      bool isMaxStimulationRateUsed = true,
      double stimulationRate = 2000.0,
      PulseShape pulseShape = PulseShape.Biphasic,
      double interPhaseGap = 2.1e-6,
      Optional<StimulationCalculationResults> stimulationCalculationResults = default
      )
      : base(
        StrategyType.CisPlus,
        StimulationMode.Mp1,
        isMaxStimulationRateUsed,
        stimulationRate,
        pulseShape,
        interPhaseGap,
        stimulationCalculationResults
      )
    {
    }
  }
}
