/*
 * Sends a Wi2c session stop with an empty payload, so the command code and target in the enclosing
 * packet carry all its meaning. Parsing one throws InvalidOperationException.
 */
using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads
{
    public sealed class StopWi2cSessionCommandPayload : BasePacket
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
            return nameof(StopWi2cSessionCommandPayload);
        }
    }
}
