/*
 * Carries up to eleven fixed 21-byte Wi2c commands as one contiguous payload. SetFromByteArray
 * splits a byte array into those blocks and ToByteArray joins them back in list order, so a round
 * trip keeps both order and content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads
{
    public sealed class SendWi2cPacketCommandPayload : BasePacket
    {
        private const int Wi2cCommandLength = 21;
        public const int MaximumNumberOfWi2cCommands = 11;

        public IList<byte[]> Wi2cCommands { get; set; }

        public SendWi2cPacketCommandPayload(IList<byte[]> wi2cCommands)
        {
            Wi2cCommands = wi2cCommands;
        }

        public override void SetFromByteArray(byte[] data)
        {
            if (data == null) { throw new ArgumentNullException($"{GetType().Name}: data is null."); }

            // Length must be a whole number of 21-byte blocks and at most 11 of them, i.e. 231
            // bytes. 42 bytes yields two commands, and an empty array yields an empty list.
            if (data.Length % Wi2cCommandLength != 0)
            {
                throw new ArgumentException(
                    $"{GetType().Name}: data length is not a multiple of {Wi2cCommandLength}.");
            }
            if (data.Length > MaximumNumberOfWi2cCommands * Wi2cCommandLength)
            {
                throw new ArgumentOutOfRangeException(
                    $"{GetType().Name}: data length is larger than we can send at once.");
            }

            Wi2cCommands = new List<byte[]>();
            for (var i = 0; i < data.Length / Wi2cCommandLength; i += 1)
            {
                // Each command gets its own buffer, so the list shares no memory with data.
                var buffer = new byte[Wi2cCommandLength];
                Buffer.BlockCopy(data, i * Wi2cCommandLength, buffer, 0, Wi2cCommandLength);
                Wi2cCommands.Add(buffer);
            }
        }

        protected override byte[] ToByteArray()
        {
            if (Wi2cCommands == null) { throw new ArgumentNullException("Wi2cCommands required."); }
            // Every entry is checked before anything is copied, so one wrong-length command fails
            // the whole payload with no bytes produced.
            foreach (var wi2cCommand in Wi2cCommands)
            {
                if (wi2cCommand.Length != Wi2cCommandLength)
                {
                    throw new ArgumentOutOfRangeException(
                        $"{GetType().Name}: Wi2c command has invalid length (expected: {Wi2cCommandLength}, is: {wi2cCommand.Length}).");
                }
            }

            var bytes = new byte[Wi2cCommands.Count * Wi2cCommandLength];
            for (var i = 0; i < Wi2cCommands.Count; i += 1)
            {
                Buffer.BlockCopy(Wi2cCommands[i], 0, bytes, i * Wi2cCommandLength, Wi2cCommandLength);
            }

            return bytes;
        }

        public override string ToString()
        {
            // Each command is shown as dash-separated hex by BitConverter.ToString.
            return $"{nameof(SendWi2cPacketCommandPayload)}: {nameof(Wi2cCommands)}=[{string.Join(",", Wi2cCommands.Select((dv) => BitConverter.ToString(dv)))}]";
        }
    }
}
