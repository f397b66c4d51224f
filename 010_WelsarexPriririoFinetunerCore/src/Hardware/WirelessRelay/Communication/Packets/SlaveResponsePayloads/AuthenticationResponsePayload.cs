/*
 * Converts a one-byte response payload to and from a single success flag. SetFromByteArray rejects
 * null or any length other than one, then reads the flag from bit 0. ToByteArray builds a new
 * one-byte array with only that bit written. Unlike in the challenge payload, the flag has a
 * public setter, so callers can change it after parsing.
 */
using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads
{
    public sealed class AuthenticationResponsePayload : BasePacket
    {
        /// <summary>
        ///     The length of packet.
        /// </summary>
        private const int PacketLength = 1;

        /// <summary>
        ///     Backing field for <see cref="AuthenticationSuccessful"/>.
        /// </summary>
        private bool authenticationSuccessful;

        /// <summary>
        ///     Gets a value indicating whether the client successfully authenticated itself with the host.
        /// </summary>
        /// <value><c>true</c> if the client successfully authenticated itself with the host; otherwise <c>false</c>.</value>
        public bool AuthenticationSuccessful
        {
            get { return this.authenticationSuccessful; }
            set { this.authenticationSuccessful = value; }
        }

        public AuthenticationResponsePayload()
        {
        }

        public AuthenticationResponsePayload(bool authenticationSuccessful)
        {
            AuthenticationSuccessful = authenticationSuccessful;
        }

        public override void SetFromByteArray(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // A zero-length or two-byte array throws before the flag is touched.
            if (data.Length != PacketLength)
            {
                throw new ArgumentOutOfRangeException(string.Format(ExceptionMessages.WrongArrayLengthMessageFormat, GetType().Name, PacketLength, data.Length));
            }

            // Bits other than bit 0 are ignored when reading.
            AuthenticationSuccessful = data[0].GetBitValue(0);
        }

        protected override byte[] ToByteArray()
        {
            // The new byte starts as zero before bit 0 is set from the flag.
            byte[] payload = new byte[PacketLength];

            payload[0] = payload[0].SetBitValue(0, AuthenticationSuccessful);

            return payload;
        }

        public override string ToString()
        {
            // Braces are doubled in the format string so they appear literally around the field
            // list.
            return string.Format(
                "{0}: {{AuthenticationSuccessful: {1}}}",
                nameof(AuthenticationResponsePayload),
                AuthenticationSuccessful);
        }
    }
}
