/*
 * Concrete strategy that only fixes the type tag and the sequential mode; all five settings pass
 * to StrategyBase unchanged, with the same defaults as the other strategy classes.
 */
using Dradedor.Legacy.Core.CommonTypes;

namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps.Strategies
{
    /// <summary>
    /// CIS+ strategy, always sequential; defaults give a 2000 stimulation rate and a 2.1e-6
    /// inter-phase gap.
    /// </summary>
    public class CisPlusStrategy : StrategyBase
    {
        public CisPlusStrategy(
            bool isMaxStimulationRateUsed = true,
            double stimulationRate = 2000,
            PulseShape pulseShape = default,
            double interPhaseGap = 2.1e-6,
            Utility.Common.Optional<StimulationCalculationResults> stimulationCalculationResults = default) : 
            base(isMaxStimulationRateUsed, stimulationRate, pulseShape, interPhaseGap, stimulationCalculationResults) {}

        /// <summary>
        /// Type and StimulationMode are fixed per class rather than passed in, so a different
        /// strategy type or mode needs a different subclass.
        /// </summary>
        public override StrategyType Type => StrategyType.CisPlusStrategy;
        public override StimulationMode StimulationMode => StimulationMode.Sequential;
    }
}
