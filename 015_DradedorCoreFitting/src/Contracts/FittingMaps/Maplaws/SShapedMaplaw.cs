using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Constraints;

// ReSharper disable UseObjectOrCollectionInitializer

namespace Dradedor.Core.Fitting.Contracts.FittingMaps.Maplaws {
  /// <summary>
  /// Represents a S-shaped maplaw.
  /// </summary>
  public class SShapedMaplaw : Maplaw {
    /// <summary>
    /// Creates a new <see cref="SShapedMaplaw"/> instance.
    /// </summary>
    public SShapedMaplaw(Point anchor1, Point anchor2) : base(MaplawType.SShaped) {
      // Both anchors are validated together before any field is set, so an instance with invalid
      // anchors is never created.
      MaplawConstraints.ValidateSShapedMaplawParameters(anchor1, anchor2);

      Anchor1 = anchor1;
      Anchor2 = anchor2;
    }

    /// <summary>
    /// Gets the coordinates of the first anchor.
    /// </summary>
    public Point Anchor1 { get; }

    /// <summary>
    /// Gets the coordinates of the second anchor.
    /// </summary>
    public Point Anchor2 { get; }
  }
}
