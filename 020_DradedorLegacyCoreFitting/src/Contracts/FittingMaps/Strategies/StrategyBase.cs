/*
 * Shared state for every strategy: the constructor stores five settings as given, and each
 * subclass fixes Type and StimulationMode. Some subclasses add their own settings after calling
 * this constructor.
 */
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Utility.Common;

namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps.Strategies
{
    public abstract class StrategyBase
    {
        protected StrategyBase(
            bool isMaxStimulationRateUsed, 
            double stimulationRate, 
            PulseShape pulseShape, 
            double interPhaseGap,
            Optional<StimulationCalculationResults> stimulationCalculationResults)
        {
            IsMaxStimulationRateUsed = isMaxStimulationRateUsed;
            StimulationRate = stimulationRate;
            PulseShape = pulseShape;
            InterPhaseGap = interPhaseGap;
            // Optional, so a strategy can exist before any calculation has been done; readers must
            // check for a value first.
            StimulationCalculationResults = stimulationCalculationResults;
        }

        public abstract StrategyType Type { get; }
        public abstract StimulationMode StimulationMode { get; }
        public bool IsMaxStimulationRateUsed { get; }
        public double StimulationRate { get; }
        public PulseShape PulseShape { get; }
        /// <summary>
        /// Not virtual, so it is cathodic-first for every strategy, and no constructor argument or
        /// subclass override changes it.
        /// </summary>
        public PulsePolarity PulsePolarity => PulsePolarity.CathodicFirst;
        public double InterPhaseGap { get; }
        public Optional<StimulationCalculationResults> StimulationCalculationResults { get; }
    }
}
