using Dradedor.Core.CommonTypes;

namespace Dradedor.Core.Fitting.Contracts.FittingMaps.Maplaws {
  /// <summary>
  /// Represents a base class for all maplaw contracts.
  /// </summary>
  public class Maplaw {
    /// <summary>
    /// Protected internal, so only derived types or code in this assembly can create a base maplaw.
    /// </summary>
    protected internal Maplaw(MaplawType type) {
      Type = type;
    }

    public MaplawType Type { get; }
  }
}
