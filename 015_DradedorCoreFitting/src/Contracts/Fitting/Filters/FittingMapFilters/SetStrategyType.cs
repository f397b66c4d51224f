/*
 * Gives a fitting map a freshly built strategy of the requested type while keeping its channels,
 * distribution type, map law, certificates, properties and hardware. Apply changes no field of its
 * own. The work happens in the AssembleStrategy override, which Assemble calls, so an unsupported
 * type throws ArgumentException from inside Assemble.
 */
using System;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Fitting.Contracts.FittingMaps.Strategies;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters
{
    /// <summary>
    ///     Sets the strategy type. Configures specific parameters of the strategy
    ///     type selected.
    /// </summary>
    public class SetStrategyType : FittingMapFilterBase
    {
        private readonly StrategyType newStrategyType;

        public SetStrategyType(StrategyType newStrategyType)
        {
            this.newStrategyType = newStrategyType;
        }

        public override FittingMap Apply(FittingMap input)
        {
            Disassemble(input);

            // Disassemble still has to run first so that Assemble has the input's channels and
            // other parts to copy.
            return Assemble();
        }

        /// <summary>
        /// The input map's strategy settings are discarded. Each case builds its strategy from the
        /// same fixed argument values, with an empty Optional for the stimulation calculation
        /// results, rather than from the disassembled strategy fields.
        /// </summary>
        protected override Strategy AssembleStrategy()
        {
            switch (newStrategyType)
            {
                case StrategyType.Cis:
                    return new CisPlusStrategy(true, 2000, PulseShape.Rectangular, 2.1e-06, default(Optional<StimulationCalculationResults>));
                case StrategyType.Hdcis:
                    return new HdcisStrategy(true, 2000, PulseShape.Rectangular, 2.1e-06, default(Optional<StimulationCalculationResults>));
                case StrategyType.HdcisParallel:
                    return new HdcisParallelStrategy(true, 2000, PulseShape.Rectangular, 2.1e-06, default(Optional<StimulationCalculationResults>), 0, 0);
                case StrategyType.HdcisGroup:
                    return new HdcisGroupStrategy(true, 2000, PulseShape.Rectangular, 2.1e-06, default(Optional<StimulationCalculationResults>));
                case StrategyType.Fs1:
                    return new Fs1Strategy(true, 2000, PulseShape.Rectangular, 2.1e-06, default(Optional<StimulationCalculationResults>), true, 300);
                case StrategyType.Fs2:
                    return new Fs2Strategy(true, 2000, PulseShape.Rectangular, 2.1e-06, default(Optional<StimulationCalculationResults>));
                case StrategyType.Fs2Parallel:
                    return new Fs2ParallelStrategy(true, 2000, PulseShape.Rectangular, 2.1e-06, default(Optional<StimulationCalculationResults>), 0, 0);
                // Any strategy type not listed here throws.
                default:
                    throw new ArgumentException(String.Format("Unknown strategy type {0}", newStrategyType));
            }
        }
    }
}
