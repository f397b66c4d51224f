/*
 * Disposable packet channel that sends a packet object or raw bytes, and receives one packet,
 * waiting until a timeout or cancellation.
 */
using System;
using System.Threading;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet
{
    public interface IPacketCommunicator: IDisposable
    {
        void Send(IPacket packet);

        void Send(byte[] packetData);

        IPacket Receive(int timeout, CancellationToken cancellationToken = default(CancellationToken));
    }
}
