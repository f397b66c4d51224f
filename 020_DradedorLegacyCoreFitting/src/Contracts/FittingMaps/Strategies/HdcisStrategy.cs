/*
 * Plain HDCIS strategy; every setting passes straight to StrategyBase.
 */
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Utility.Common;

namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps.Strategies
{
    /// <summary>
    /// HDCIS strategy, always sequential, with no settings beyond the shared base ones.
    /// </summary>
    public class HdcisStrategy : StrategyBase
    {
        public HdcisStrategy(
            bool isMaxStimulationRateUsed = true,
            double stimulationRate = 2000,
            PulseShape pulseShape = default,
            double interPhaseGap = 2.1e-6,
            Optional<StimulationCalculationResults> stimulationCalculationResults = default) : 
            base(isMaxStimulationRateUsed, stimulationRate, pulseShape, interPhaseGap, stimulationCalculationResults) {}

        /// <summary>
        /// Type and StimulationMode are fixed here; the grouped and parallel HDCIS variants are
        /// separate classes with their own tags.
        /// </summary>
        public override StrategyType Type => StrategyType.HdcisStrategy;
        public override StimulationMode StimulationMode => StimulationMode.Sequential;
    }
}
