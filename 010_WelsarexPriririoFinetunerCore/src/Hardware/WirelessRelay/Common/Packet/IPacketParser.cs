/*
 * Takes raw bytes a chunk at a time and raises PacketAssembled when a complete packet is built.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet
{
    public interface IPacketParser
    {
        event EventHandler<PacketAssembledEventArgs> PacketAssembled;
        void PushBytes(byte[] bytesToParse);
    }
}
