/*
 * Sequential strategy that adds two CSSS settings to what StrategyBase stores. The five shared
 * arguments go to the base constructor first, and then the two extra ones are stored here.
 */
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Utility.Common;

namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps.Strategies
{
    /// <summary>
    /// FS1 strategy, always sequential, with an added CSSS frequency limit that defaults to 300 and
    /// whose maximum is used by default.
    /// </summary>
    public class Fs1Strategy : StrategyBase
    {
        public Fs1Strategy(
            bool isMaxStimulationRateUsed = true,
            double stimulationRate = 2000,
            PulseShape pulseShape = default,
            double interPhaseGap = 2.1e-6,
            Optional<StimulationCalculationResults> stimulationCalculationResults = default,
            bool isMaxCsssLimitUsed = true,
            double csssFrequencyLimit = 300) : 
            base(isMaxStimulationRateUsed, stimulationRate, pulseShape, interPhaseGap, stimulationCalculationResults)
        {
            // The flag and the numeric limit are stored independently; passing true with a limit
            // of 250 keeps both as given, so readers must look at the two together.
            IsMaxCsssLimitUsed = isMaxCsssLimitUsed;
            CsssFrequencyLimit = csssFrequencyLimit;
        }

        public override StrategyType Type => StrategyType.Fs1Strategy;
        public override StimulationMode StimulationMode => StimulationMode.Sequential;
        /// <summary>
        /// Not read by any shown member; the pair is kept for whatever consumes the strategy.
        /// </summary>
        public bool IsMaxCsssLimitUsed { get; }
        public double CsssFrequencyLimit { get; }
    }
}
