using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads
{
    /// <summary>
    /// Answer to an inquiry; its bytes are kept as they came.
    /// </summary>
    public class InquiryResponsePayload : UndefinedPacket
    {
    }
}
