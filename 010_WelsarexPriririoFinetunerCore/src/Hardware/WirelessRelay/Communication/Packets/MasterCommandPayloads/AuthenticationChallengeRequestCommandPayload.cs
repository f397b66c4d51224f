using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads
{
    /// <summary>
    /// Asks the relay for a challenge; the one byte names the device type that will authenticate.
    /// </summary>
    public sealed class AuthenticationChallengeRequestCommandPayload : BasePacket
    {
        public AuthDeviceType DeviceType { get; }

        public AuthenticationChallengeRequestCommandPayload(AuthDeviceType deviceType)
        {
            DeviceType = deviceType;
        }

        protected override byte[] ToByteArray() => new[] { (byte) DeviceType };

        public override void SetFromByteArray(byte[] data)
        {
            throw new NotSupportedException();
        }

        public override string ToString() => $"{nameof(AuthenticationChallengeRequestCommandPayload)}: {nameof(DeviceType)}={DeviceType}";
    }
}
