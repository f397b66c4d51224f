/*
 * Holds the static duration, the pulse groups and one list of amplitudes per burst; unlike
 * PulseGroup, the lists are kept by reference, so changes made later to the underlying lists show
 * here. StrategyBase carries it as an optional value.
 */
using System.Collections.Generic;

namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps.Strategies
{
    /// <summary>
    /// This represents the results of the strategy calculation of a fittingMap. 
    /// </summary>
    public class StimulationCalculationResults
    {
        public StimulationCalculationResults(
            double staticDuration,
            IReadOnlyList<PulseGroup> pulseGroups,
            IReadOnlyList<IReadOnlyList<double>> burstAmplitudes)
        {
            StaticDuration = staticDuration;
            PulseGroups = pulseGroups;
            BurstAmplitudes = burstAmplitudes;
        }

        public double StaticDuration { get; }
        public IReadOnlyList<PulseGroup> PulseGroups { get; }
        public IReadOnlyList<IReadOnlyList<double>> BurstAmplitudes { get; }
    }
}
