/*
 * Pairs an electrode channel index with its state description; IsEnabled is true only when State
 * equals ElectrodeChannelState.Enabled, so every other state value counts as not enabled.
 */
namespace Dradedor.Legacy.Core.Fitting.Contracts.ElectrodeChannels
{
    public class ElectrodeChannel
    {
        public ElectrodeChannel(byte index, ElectrodeChannelStateDescription stateDescription)
        {
            Index = index;
            StateDescription = stateDescription;
        }

        public byte Index { get; }
        public ElectrodeChannelStateDescription StateDescription { get; }

        /// <summary>
        /// This is a convenience property for having easier semantics.
        /// </summary>
        public bool IsEnabled => StateDescription.State == ElectrodeChannelState.Enabled;
    }
}
