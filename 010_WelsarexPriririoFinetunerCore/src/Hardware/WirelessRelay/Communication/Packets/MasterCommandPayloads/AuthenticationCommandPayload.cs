using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads
{
    /// <summary>
    /// Answers the relay's challenge with the hash value, sent as it is.
    /// </summary>
    public sealed class AuthenticationCommandPayload : BasePacket
    {
        public byte[] HashValue { get; }

        public AuthenticationCommandPayload(byte[] hashValue)
        {
            HashValue = hashValue;
        }

        /// <summary>
        /// Sent exactly as given, with no length check; the array is the one the constructor
        /// received.
        /// </summary>
        protected override byte[] ToByteArray() => HashValue;

        public override void SetFromByteArray(byte[] data)
        {
            // Outgoing only, so parsing one throws.
            throw new NotSupportedException();
        }

        public override string ToString() => $"{nameof(AuthenticationCommandPayload)}: {nameof(HashValue)}={BitConverter.ToString(HashValue)}";
    }
}
