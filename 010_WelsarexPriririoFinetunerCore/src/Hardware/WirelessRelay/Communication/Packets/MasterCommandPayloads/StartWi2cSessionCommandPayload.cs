/*
 * Serialises a Wi2c session start as one byte holding the LED suppression flag, 1 or 0. The flag
 * defaults to false, and the payload cannot be parsed from bytes.
 */
using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads
{
    public sealed class StartWi2cSessionCommandPayload : BasePacket
    {
        public bool LedSuppress { get; }

        public StartWi2cSessionCommandPayload(bool ledSuppress = false)
        {
            LedSuppress = ledSuppress;
        }

        public override void SetFromByteArray(byte[] data)
        {
            throw new NotSupportedException();
        }

        protected override byte[] ToByteArray()
        {
            var bytes = new byte[1];
            // Unlike the remote-control payload, the flag fills the whole byte rather than bit 7.
            bytes[0] = (byte) (LedSuppress ? 1 : 0);

            return bytes;
        }

        public override string ToString()
        {
            return $"{nameof(StartWi2cSessionCommandPayload)}: {nameof(LedSuppress)}={LedSuppress}";
        }
    }
}
