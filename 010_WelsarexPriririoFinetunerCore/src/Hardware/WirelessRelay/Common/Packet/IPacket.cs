/*
 * Packet that converts to and from bytes and may wrap a nested Payload packet.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet
{
    public interface IPacket
    {
        byte[] AsByteArray { get; }

        IPacket Payload { get; }

        void SetFromByteArray(byte[] data);
    }
}
