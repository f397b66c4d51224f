/*
 * Sends an inquiry stop with an empty payload. Parsing one throws InvalidOperationException, as
 * the Wi2c session stop does, rather than NotSupportedException.
 */
using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads
{
    public sealed class StopInquiryCommandPayload : BasePacket
    {
        public override void SetFromByteArray(byte[] data)
        {
            throw new InvalidOperationException();
        }

        protected override byte[] ToByteArray()
        {
            return new byte[0];
        }

        public override string ToString()
        {
            return nameof(StopInquiryCommandPayload);
        }
    }
}
