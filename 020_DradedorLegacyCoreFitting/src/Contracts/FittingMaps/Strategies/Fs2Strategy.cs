/*
 * Sequential FS2 strategy with only the settings shared in StrategyBase; the constructor forwards
 * all five arguments unchanged.
 */
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Utility.Common;

namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps.Strategies
{
    /// <summary>
    /// FS2 strategy, always sequential, with no settings beyond the shared base ones.
    /// </summary>
    public class Fs2Strategy : StrategyBase
    {
        public Fs2Strategy(
            bool isMaxStimulationRateUsed = true,
            double stimulationRate = 2000,
            PulseShape pulseShape = default,
            double interPhaseGap = 2.1e-6,
            Optional<StimulationCalculationResults> stimulationCalculationResults = default) : 
            base(isMaxStimulationRateUsed, stimulationRate, pulseShape, interPhaseGap, stimulationCalculationResults) {}

        /// <summary>
        /// Type and StimulationMode are fixed here, so they cannot be passed in; switching to the
        /// parallel FS2 variant means building a Fs2ParallelStrategy.
        /// </summary>
        public override StrategyType Type => StrategyType.Fs2Strategy;
        public override StimulationMode StimulationMode => StimulationMode.Sequential;
    }
}
