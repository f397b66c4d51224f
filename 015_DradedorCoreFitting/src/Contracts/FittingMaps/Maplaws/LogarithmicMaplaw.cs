using Dradedor.Core.CommonTypes;

// ReSharper disable UseObjectOrCollectionInitializer

namespace Dradedor.Core.Fitting.Contracts.FittingMaps.Maplaws {
  /// <summary>
  /// Logarithmic loudness curve defined by a single compression value, stored without any range
  /// check.
  /// </summary>
  public class LogarithmicMaplaw : Maplaw {
    /// <summary>
    /// Creates a new <see cref="LogarithmicMaplaw"/> instance.
    /// </summary>
    public LogarithmicMaplaw(double compression) : base(MaplawType.Logarithmic) {
      Compression = compression;
    }

    public double Compression { get; }
  }
}
