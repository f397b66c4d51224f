using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads
{
    /// <summary>
    /// The relay's pairing and streaming settings: byte 0 holds the paired flags (bit 0 left,
    /// bit 1 right), then per side (left first) a 24-bit processor id, least significant byte
    /// first, and the assigned transceiver; the last three bytes are the streaming settings.
    /// </summary>
    public sealed class WirelessRelaySettingsResponsePayload : BasePacket
    {
        /// <summary>
        /// Byte 0 holds the flags, each side takes four bytes (three id, one transceiver), then
        /// come the streaming settings: 9 + 3 = 12 bytes.
        /// </summary>
        private const int PacketLength = 9 + WirelessRelayStreamingSettings.Size;

        public bool LeftProcessorPaired { get; set; }
        public int LeftProcessorId { get; set; }
        public WirelessRelayRfTransceiver LeftProcessorAssignedRfTransceiver { get; set; }
        public bool RightProcessorPaired { get; set; }
        public int RightProcessorId { get; set; }
        public WirelessRelayRfTransceiver RightProcessorAssignedRfTransceiver { get; set; }
        public WirelessRelayStreamingSettings StreamingSettings { get; set; } = new WirelessRelayStreamingSettings();

        public override void SetFromByteArray(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            // The length must match exactly; a shorter or longer answer throws instead of being
            // partly read.
            if (data.Length != PacketLength)
                throw new ArgumentOutOfRangeException(string.Format(ExceptionMessages.WrongArrayLengthMessageFormat, GetType().Name, PacketLength, data.Length));

            LeftProcessorPaired = data[0].GetBitValue(0);
            RightProcessorPaired = data[0].GetBitValue(1);
            // Three bytes, least significant first, so ids range from 0 to 16777215; 0x01 0x02
            // 0x03 gives 0x030201.
            LeftProcessorId = data[1] | data[2] << 8 | data[3] << 16;
            LeftProcessorAssignedRfTransceiver = (WirelessRelayRfTransceiver) data[4];
            RightProcessorId = data[5] | data[6] << 8 | data[7] << 16;
            RightProcessorAssignedRfTransceiver = (WirelessRelayRfTransceiver) data[8];
            // The last three bytes go through WirelessRelayStreamingSettings, so both classes use
            // one bit layout.
            var image = new byte[WirelessRelayStreamingSettings.Size];
            Buffer.BlockCopy(data, 9, image, 0, image.Length);
            StreamingSettings = new WirelessRelayStreamingSettings();
            StreamingSettings.SetFromImage(image);
        }

        protected override byte[] ToByteArray()
        {
            var data = new byte[PacketLength];
            // data[0] is zero after allocation, so only the two flag bits can end up set.
            data[0] = data[0].SetBitValue(0, LeftProcessorPaired).SetBitValue(1, RightProcessorPaired);
            // Written as three little-endian bytes to match the parse.
            Buffer.BlockCopy(ByteDataConverter.GetBytes(LeftProcessorId, Endianness.LittleEndian, 3), 0, data, 1, 3);
            data[4] = (byte) LeftProcessorAssignedRfTransceiver;
            Buffer.BlockCopy(ByteDataConverter.GetBytes(RightProcessorId, Endianness.LittleEndian, 3), 0, data, 5, 3);
            data[8] = (byte) RightProcessorAssignedRfTransceiver;
            Buffer.BlockCopy(StreamingSettings.MemoryImage, 0, data, 9, WirelessRelayStreamingSettings.Size);
            return data;
        }

        public override string ToString() =>
            $"{nameof(WirelessRelaySettingsResponsePayload)}: Left={LeftProcessorPaired}/{LeftProcessorId}/{LeftProcessorAssignedRfTransceiver}, " +
            $"Right={RightProcessorPaired}/{RightProcessorId}/{RightProcessorAssignedRfTransceiver}, {StreamingSettings}";
    }
}
