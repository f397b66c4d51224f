/*
 * Holds an electrode channel's state together with an optional user-specified reason for disabling
 * it; both are stored as given, with no check between them.
 */
using Dradedor.Legacy.Core.Utility.Common;

namespace Dradedor.Legacy.Core.Fitting.Contracts.ElectrodeChannels
{
    public class ElectrodeChannelStateDescription
    {
        public ElectrodeChannelStateDescription(ElectrodeChannelState state, Optional<string> disabledReasonUserSpecified)
        {
            State = state;
            DisabledReasonUserSpecified = disabledReasonUserSpecified;
        }

        public ElectrodeChannelState State { get; }
        public Optional<string> DisabledReasonUserSpecified { get; }
    }
}
