/*
 * Describes a sequential Fs1 strategy that adds a limit flag and a frequency limit to the base
 * settings.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Fitting.Contracts.FittingMaps.Strategies {
  public class Fs1Strategy : Strategy {
    /// <summary>
    /// Every argument is optional. The defaults are rate 2000, biphasic pulses, inter-phase gap
    /// 2.1E-6, limit flag true and frequency limit 300, and all are stored without checks.
    /// </summary>
    public Fs1Strategy(bool isMaxStimulationRateUsed = true, double stimulationRate = 2000, PulseShape pulseShape = PulseShape.Biphasic, double interPhaseGap = 2.1E-6, Optional<StimulationCalculationResults> stimulationCalculationResults = default, bool isMaxCsssLimitUsed = true, double csssFrequencyLimit = 300) : base(StrategyType.Fs1, StimulationMode.Sequential, isMaxStimulationRateUsed, stimulationRate, pulseShape, interPhaseGap, stimulationCalculationResults) {
      IsMaxCsssLimitUsed = isMaxCsssLimitUsed;
      CsssFrequencyLimit = csssFrequencyLimit;
    }

    public bool IsMaxCsssLimitUsed { get; }
    public double CsssFrequencyLimit { get; }
  }
}
