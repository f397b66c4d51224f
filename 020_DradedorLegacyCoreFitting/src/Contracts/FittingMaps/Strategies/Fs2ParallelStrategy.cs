/*
 * Simultaneous FS2 strategy: the five shared settings go to StrategyBase, and CicAlpha and CicBeta
 * are stored here as given, with no range check.
 */
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Utility.Common;

namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps.Strategies
{
    /// <summary>
    /// Parallel FS2 variant; the only simultaneous one besides HdcisParallel, and it carries CIC alpha
    /// and beta, both 0 by default.
    /// </summary>
    public class Fs2ParallelStrategy : StrategyBase
    {
        public Fs2ParallelStrategy(
            bool isMaxStimulationRateUsed = true,
            double stimulationRate = 2000,
            PulseShape pulseShape = default,
            double interPhaseGap = 2.1e-6,
            Optional<StimulationCalculationResults> stimulationCalculationResults = default,
            double cicAlpha = 0,
            double cicBeta = 0) : 
            base(isMaxStimulationRateUsed, stimulationRate, pulseShape, interPhaseGap, stimulationCalculationResults)
        {
            // StimulationMode stays Simultaneous whatever these values are; alpha and beta of 0 do
            // not switch the strategy to sequential.
            CicAlpha = cicAlpha;
            CicBeta = cicBeta;
        }

        public override StrategyType Type => StrategyType.Fs2ParallelStrategy;
        /// <summary>
        /// Fixed per class, so any code that branches on StimulationMode treats every instance of
        /// this type as simultaneous.
        /// </summary>
        public override StimulationMode StimulationMode => StimulationMode.Simultaneous;
        public double CicAlpha { get; }
        public double CicBeta { get; }
    }
}
