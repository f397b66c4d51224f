using System.Collections.Generic;
using System.Linq;

// ReSharper disable UseObjectOrCollectionInitializer
// ReSharper disable UseNameofExpression

namespace Dradedor.Core.Fitting.Contracts.FittingMaps.Strategies {
  /// <summary>
  /// Represents a set of electrode channels that are played at the same timestamp.
  /// </summary>
  public class PulseGroup {
    /// <summary>
    /// Creates a new <see cref="PulseGroup"/>.
    /// </summary>
    public PulseGroup(IEnumerable<byte> channels, byte numberOfPlayedChannels, double duration) {
      // Copies the channels into an array, so later changes to the caller's sequence do not reach
      // this group. A null sequence throws here.
      Channels = channels.ToArray();
      NumberOfPlayedChannels = numberOfPlayedChannels;
      Duration = duration;
    }

    public IReadOnlyList<byte> Channels { get; }
    /// <summary>
    /// Counts every listed channel; this can differ from NumberOfPlayedChannels, which is given
    /// separately and never checked against it.
    /// </summary>
    public int NumberOfEvaluatedChannels => Channels.Count;
    public byte NumberOfPlayedChannels { get; }
    public double Duration { get; }
  }
}
