/*
 * Declares a packet type with no members of its own; all behavior comes from UndefinedPacket.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads
{
    public class AsicStatusRaw : UndefinedPacket
    {
    }
}
