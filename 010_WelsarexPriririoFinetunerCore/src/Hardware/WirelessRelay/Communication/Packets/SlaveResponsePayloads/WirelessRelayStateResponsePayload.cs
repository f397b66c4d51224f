using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads
{
    /// <summary>
    /// Battery level in percent (byte 0) and charging state (byte 1); the other states come in the
    /// response header.
    /// </summary>
    public sealed class WirelessRelayStateResponsePayload : BasePacket
    {
        private const int PacketLength = 2;

        public byte BatteryLevel { get; set; }
        public WirelessRelayChargingState ChargingState { get; set; }

        public override void SetFromByteArray(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            // Exactly two bytes; any other length throws.
            if (data.Length != PacketLength)
                throw new ArgumentOutOfRangeException(string.Format(ExceptionMessages.WrongArrayLengthMessageFormat, GetType().Name, PacketLength, data.Length));

            // Stored as received, without clamping to 100.
            BatteryLevel = data[0];
            // The cast keeps an unknown value as a number instead of failing.
            ChargingState = (WirelessRelayChargingState) data[1];
        }

        protected override byte[] ToByteArray() => new[] { BatteryLevel, (byte) ChargingState };

        public override string ToString() => $"{nameof(WirelessRelayStateResponsePayload)}: {nameof(BatteryLevel)}={BatteryLevel}, {nameof(ChargingState)}={ChargingState}";
    }
}
