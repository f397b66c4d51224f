/*
 * Event data that holds one assembled packet, fixed at construction and read-only for handlers.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet
{
    public class PacketAssembledEventArgs : EventArgs
    {
        private readonly IPacket _packet;

        public PacketAssembledEventArgs(IPacket packet)
        {
            _packet = packet;
        }

        public IPacket Packet => _packet;
    }
}
