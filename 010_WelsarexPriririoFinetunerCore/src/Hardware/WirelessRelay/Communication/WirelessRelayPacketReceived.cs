namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication
{
    using System;
    using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets;

    /// <summary>
    /// WirelessRelayPacketReceived File.
    /// </summary>
    public class WirelessRelayPacketReceived : EventArgs
    {
        /// <summary>
        /// Received packet.
        /// </summary>
        private readonly WirelessRelayResponsePacket packet;

        /// <summary>
        /// Initializes a new instance of the WirelessRelayPacketReceived class.
        /// </summary>
        /// <param name="packet"> Wireless relay response packet.</param>
        public WirelessRelayPacketReceived(WirelessRelayResponsePacket packet)
        {
            // The packet is held as given; the event args do not copy it.
            this.packet = packet;
        }

        /// <summary>
        /// Gets packet.
        /// </summary>
        /// <value> The packet.</value>
        public WirelessRelayResponsePacket Packet
        {
            get { return packet; }
        }
    }
}
