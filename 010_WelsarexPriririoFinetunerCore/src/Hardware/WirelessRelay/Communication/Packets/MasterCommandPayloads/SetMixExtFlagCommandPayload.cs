/*
 * Serialises the mix ext flag as a single byte, 1 for true and 0 for false. It is for sending
 * only: parsing from bytes throws NotSupportedException.
 */
using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads
{
    public sealed class SetMixExtFlagCommandPayload : BasePacket
    {
        public bool MixExtFlag { get; }

        public SetMixExtFlagCommandPayload(bool mixExtFlag)
        {
            MixExtFlag = mixExtFlag;
        }

        protected override byte[] ToByteArray()
        {
            var bytes = new byte[1];
            bytes[0] = (byte) (MixExtFlag ? 1 : 0);

            return bytes;
        }

        public override void SetFromByteArray(byte[] data)
        {
            throw new NotSupportedException();
        }

        public override string ToString()
        {
            return $"{nameof(SetMixExtFlagCommandPayload)}: {nameof(MixExtFlag)}={MixExtFlag}";
        }
    }
}
