/*
 * Base for the stimulation strategies. It holds the type, stimulation mode, rate settings, pulse
 * shape, inter-phase gap and optional simulation results that each subclass passes in. Subclasses
 * fix the type and the mode. Of the strategies here, Fs2Parallel and HdcisParallel pass Parallel
 * and the others pass Sequential.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Utility.Common;

// ReSharper disable UseObjectOrCollectionInitializer

namespace Dradedor.Core.Fitting.Contracts.FittingMaps.Strategies {
  /// <summary>
  /// Represents a base class for the hearing strategies.
  /// </summary>
  public abstract class Strategy {
    /// <summary>
    /// Creates a new <see cref="Strategy"/> instance.
    /// </summary>
    protected Strategy(StrategyType type, StimulationMode stimulationMode, bool isMaxStimulationRateUsed, double stimulationRate,
      PulseShape pulseShape, double interPhaseGap, Optional<StimulationCalculationResults> stimulationCalculationResults) {
      // Values are stored exactly as given; no range or consistency check happens here.
      Type = type;
      StimulationMode = stimulationMode;
      IsMaxStimulationRateUsed = isMaxStimulationRateUsed;
      StimulationRate = stimulationRate;
      PulseShape = pulseShape;
      InterPhaseGap = interPhaseGap;
      StimulationCalculationResults = stimulationCalculationResults;
    }

    public StrategyType Type { get; }
    public StimulationMode StimulationMode { get; }
    public bool IsMaxStimulationRateUsed { get; }
    public double StimulationRate { get; }
    public PulseShape PulseShape { get; }
    /// <summary>
    /// Fixed at Negative for every strategy; no constructor argument can change it.
    /// </summary>
    public PulsePolarity PulsePolarity => PulsePolarity.Negative;
    public double InterPhaseGap { get; }
    public Optional<StimulationCalculationResults> StimulationCalculationResults { get; }
  }
}
