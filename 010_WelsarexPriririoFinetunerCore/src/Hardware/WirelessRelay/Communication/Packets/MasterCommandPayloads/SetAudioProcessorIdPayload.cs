/*
 * Serialises an audio processor side and ID as four bytes for sending; parsing from bytes throws
 * NotSupportedException.
 */
using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads
{
    public sealed class SetAudioProcessorIdPayload : BasePacket
    {
        private const int ProcessorIdLength = 4;

        public int ProcessorId { get; }
        /// <summary>
        /// Low, Mid and High take the ID's three least significant bytes, so the top byte is never
        /// sent.
        /// </summary>
        public byte ProcessorIdLow => (byte) (ProcessorId & 0x000000FF);
        public byte ProcessorIdMid => (byte) ((ProcessorId & 0x0000FF00) >> 8);
        public byte ProcessorIdHigh => (byte) ((ProcessorId & 0x00FF0000) >> 16);

        public AudioProcessorSide ProcessorSide { get; }

        public SetAudioProcessorIdPayload(int processorId, AudioProcessorSide processorSide)
        {
            ProcessorId = processorId;
            ProcessorSide = processorSide;
        }

        protected override byte[] ToByteArray()
        {
            var bytes = new byte[4];
            bytes[0] = (byte) ProcessorSide;
            // The ID follows the side byte least significant first: ID 0x00123456 gives side,
            // 0x56, 0x34, 0x12.
            bytes[1] = ProcessorIdLow;
            bytes[2] = ProcessorIdMid;
            bytes[3] = ProcessorIdHigh;

            return bytes;
        }

        public override void SetFromByteArray(byte[] data)
        {
            throw new NotSupportedException();
        }
    }
}
