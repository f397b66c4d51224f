/*
 * Synchronous wireless relay channel. SendPacketWaitForResponse sends a command and waits up to a
 * timeout for its response, Send returns an int without waiting, and PacketReceived delivers
 * incoming packets.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets;
using System;
using System.Threading;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication
{
    public interface IWirelessRelayCommunicator : IDisposable
    {
        WirelessRelayResponsePacket SendPacketWaitForResponse(WirelessRelayCommandPacket commandPacket, int responseTimeout, CancellationToken cancellationToken = default(CancellationToken));

        int Send(WirelessRelayCommandPacket commandPacket);

        event EventHandler<WirelessRelayPacketReceived> PacketReceived;
    }
}
