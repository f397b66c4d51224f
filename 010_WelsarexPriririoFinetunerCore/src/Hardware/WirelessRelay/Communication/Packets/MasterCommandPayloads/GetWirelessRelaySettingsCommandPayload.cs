using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads
{
    /// <summary>
    /// Carries no data: the command code alone asks for the answer.
    /// </summary>
    public sealed class GetWirelessRelaySettingsCommandPayload : BasePacket
    {
        protected override byte[] ToByteArray() => new byte[0];

        public override void SetFromByteArray(byte[] data)
        {
            throw new InvalidOperationException();
        }

        public override string ToString() => nameof(GetWirelessRelaySettingsCommandPayload);
    }
}
