/*
 * Serialises an inquiry start as two bytes, the timeout followed by the audio processor side, for
 * sending only.
 */
using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads
{
    public sealed class StartInquiryCommandPayload : BasePacket
    {
        private const int InquiryTimeoutLength = 2;

        public int InquiryTimeout { get; }
        public AudioProcessorSide Side { get; }

        public StartInquiryCommandPayload(int inquiryTimeout, AudioProcessorSide side)
        {
            InquiryTimeout = inquiryTimeout;
            Side = side;
        }

        protected override byte[] ToByteArray()
        {
            var bytes = new byte[2];
            // Only the timeout's low byte is sent, so values above 255 wrap: 300 is sent as 44.
            bytes[0] = (byte) InquiryTimeout;
            bytes[1] = (byte) Side;

            return bytes;
        }

        public override void SetFromByteArray(byte[] data)
        {
            throw new NotSupportedException();
        }

        public override string ToString()
        {
            return $"{nameof(StartInquiryCommandPayload)}: {nameof(InquiryTimeout)}={InquiryTimeout}, {nameof(Side)}={Side}";
        }
    }
}
