using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;
using System.Collections.Generic;
using System.Linq;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Wi2c;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads
{
    /// <summary>
    /// The processor's Wi2c acknowledgements, one block of BaseWi2CPacket.Size bytes per command
    /// sent, in the order sent.
    /// </summary>
    public sealed class Wi2cPacketResponsePayload : BasePacket
    {
        public IList<byte[]> Wi2cResponses { get; set; } = new List<byte[]>();

        public override void SetFromByteArray(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            // A trailing partial block is rejected, not dropped; empty data is allowed and gives
            // no responses.
            if (data.Length % BaseWi2CPacket.Size != 0)
                throw new ArgumentException($"{GetType().Name}: data length is not a multiple of {BaseWi2CPacket.Size}.");

            Wi2cResponses = new List<byte[]>();
            // Each block is copied into its own array, so the entries do not share the input;
            // three blocks give three entries in order.
            for (var i = 0; i < data.Length / BaseWi2CPacket.Size; i++)
            {
                var buffer = new byte[BaseWi2CPacket.Size];
                Buffer.BlockCopy(data, i * BaseWi2CPacket.Size, buffer, 0, BaseWi2CPacket.Size);
                Wi2cResponses.Add(buffer);
            }
        }

        /// <summary>
        /// Joins the blocks back in list order; entry sizes are not checked here.
        /// </summary>
        protected override byte[] ToByteArray() => Wi2cResponses.SelectMany(r => r).ToArray();

        public override string ToString() => $"{nameof(Wi2cPacketResponsePayload)}: [{string.Join(",", Wi2cResponses.Select(r => BitConverter.ToString(r)))}]";
    }
}
