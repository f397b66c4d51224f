/*
 * Asynchronous form of the relay communicator: one call sends a command packet and completes with
 * its response packet, bounded by a timeout and a cancellation token.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication
{
    public interface IWirelessRelayCommunicatorAsync : IDisposable
    {
        Task<WirelessRelayResponsePacket> SendPacket(WirelessRelayCommandPacket commandPacket, int responseTimeout, CancellationToken cancellationToken = default(CancellationToken));
    }
}
