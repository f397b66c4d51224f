/*
 * Simultaneous HDCIS strategy: the five shared settings go to StrategyBase, and CicAlpha and
 * CicBeta are stored here as given, with no range check.
 */
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Utility.Common;

namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps.Strategies
{
    /// <summary>
    /// Parallel HDCIS variant, simultaneous, with CIC alpha and beta that default to 0, the same layout
    /// as Fs2ParallelStrategy.
    /// </summary>
    public class HdcisParallelStrategy : StrategyBase
    {
        public HdcisParallelStrategy(
            bool isMaxStimulationRateUsed = true,
            double stimulationRate = 2000,
            PulseShape pulseShape = default,
            double interPhaseGap = 2.1e-6,
            Optional<StimulationCalculationResults> stimulationCalculationResults = default,
            double cicAlpha = 0,
            double cicBeta = 0) : 
            base(isMaxStimulationRateUsed, stimulationRate, pulseShape, interPhaseGap, stimulationCalculationResults)
        {
            // These are separate from Fs2ParallelStrategy's properties of the same name; the two
            // classes share no type beyond StrategyBase, so code reading CIC values must handle
            // each class.
            CicAlpha = cicAlpha;
            CicBeta = cicBeta;
        }
            

        public override StrategyType Type => StrategyType.HdcisParallelStrategy;
        /// <summary>
        /// Fixed per class; alpha and beta of 0 still leave the mode Simultaneous.
        /// </summary>
        public override StimulationMode StimulationMode => StimulationMode.Simultaneous;
        public double CicAlpha { get; }
        public double CicBeta { get; }
    }
}
