using System.Collections.Generic;
using Dradedor.Core.CommonTypes;

// ReSharper disable UseObjectOrCollectionInitializer

namespace Dradedor.Core.Fitting.Contracts.FittingMaps.Strategies {
  /// <summary>
  /// Defines the results of a strategy simulation.
  /// </summary>
  public class StimulationCalculationResults {
    /// <summary>
    /// Keeps the given lists without copying them, so the caller must not change them afterwards.
    /// Nothing checks that BurstAmplitudes lines up with PulseGroups.
    /// </summary>
    public StimulationCalculationResults(double staticDuration, IReadOnlyList<PulseGroup> pulseGroups, IReadOnlyList<IReadOnlyList<double>> burstAmplitudes) {
      StaticDuration = staticDuration;
      PulseGroups = pulseGroups;
      BurstAmplitudes = burstAmplitudes;
    }

    /// <summary>
    /// Gets the static duration.
    /// </summary>
    public double StaticDuration { get; }

    /// <summary>
    /// Gets a list of the played pulse groups.
    /// </summary>
    public IReadOnlyList<PulseGroup> PulseGroups { get; }

    /// <summary>
    /// Gets the calculated amplitudes for all groups and all associated electrode channels.
    /// </summary>
    public IReadOnlyList<IReadOnlyList<double>> BurstAmplitudes { get; }
  }
}
