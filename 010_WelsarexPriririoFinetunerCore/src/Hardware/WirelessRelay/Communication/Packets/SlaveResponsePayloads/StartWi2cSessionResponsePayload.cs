using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads
{
    /// <summary>
    /// The random number the processor gives for the session, used with the key for each Wi2c packet.
    /// </summary>
    public sealed class StartWi2cSessionResponsePayload : BasePacket
    {
        public byte[] Random { get; set; }

        public override void SetFromByteArray(byte[] data)
        {
            Random = data ?? throw new ArgumentNullException(nameof(data));
        }

        protected override byte[] ToByteArray() => Random;

        public override string ToString() => $"{nameof(StartWi2cSessionResponsePayload)}: {nameof(Random)}={BitConverter.ToString(Random ?? new byte[0])}";
    }
}
