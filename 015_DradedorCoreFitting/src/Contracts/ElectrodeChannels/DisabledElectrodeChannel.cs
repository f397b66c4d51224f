using Dradedor.Core.Fitting.Constraints;
using Dradedor.Core.Utility.Common;

// ReSharper disable UseObjectOrCollectionInitializer

namespace Dradedor.Core.Fitting.Contracts.ElectrodeChannels {
  /// <summary>
  /// Defines a disabled electrode channel to be excluded during stimulation.
  /// </summary>
  public class DisabledElectrodeChannel {
    /// <summary>
    /// Creates a new <see cref="DisabledElectrodeChannel"/> instance.
    /// </summary>
    public DisabledElectrodeChannel(byte index, ElectrodeChannelDisabledReason reason, Optional<string> reasonUserSpecified) {
      // Validated before assignment; the reason and the user-specified text are checked as a pair,
      // and Index is not checked.
      ElectrodeChannelConstraints.ValidateDisabledReasonParameters(reason, reasonUserSpecified);

      Index = index;
      Reason = reason;
      ReasonUserSpecified = reasonUserSpecified;
    }

    public byte Index { get; }
    public ElectrodeChannelDisabledReason Reason { get; }
    public Optional<string> ReasonUserSpecified { get; }
  }
}
