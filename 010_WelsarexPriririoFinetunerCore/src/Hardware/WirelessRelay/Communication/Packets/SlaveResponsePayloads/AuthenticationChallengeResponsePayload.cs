/*
 * Maps a 17-byte response payload to and from a flag plus a 16-byte random number.
 * SetFromByteArray checks the length, reads the flag from bit 0 of byte 0 and copies bytes 1 to 16
 * into a new array. ToByteArray writes the same layout into a fresh 17-byte buffer. Both
 * directions share the two private length constants, so changing one without the other breaks the
 * round trip.
 */
using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads
{
    public sealed class AuthenticationChallengeResponsePayload : BasePacket
    {
        /// <summary>
        ///     The length of packet.
        /// </summary>
        private const int PacketLength = 17;

        /// <summary>
        ///     The length of the authentication number.
        /// </summary>
        private const int AuthenticationNumberLength = 16;

        /// <summary>
        ///     Backing field for <see cref="AuthenticationPossible"/>.
        /// </summary>
        private bool authenticationPossible;

        /// <summary>
        ///     Backing field for <see cref="AuthenticationRandomNumber"/>.
        /// </summary>
        private byte[] authenticationRandomNumber;

        /// <summary>
        ///     Gets a value indicating whether the client has to authenticate itself
        /// </summary>
        /// <value><c>true</c> if the client needs to authenticate itself; otherwise <c>false</c>.</value>
        public bool AuthenticationPossible
        {
            get { return this.authenticationPossible; }
            private set { this.authenticationPossible = value; }
        }

        /// <summary>
        ///     Gets the authentication random number.
        /// </summary>
        /// <value>The authentication random number.</value>
        public byte[] AuthenticationRandomNumber
        {
            get { return this.authenticationRandomNumber; }
            private set { this.authenticationRandomNumber = value; }
        }

        /// <summary>
        /// Leaves the flag false and the random number null until SetFromByteArray fills them.
        /// </summary>
        public AuthenticationChallengeResponsePayload()
        {
        }

        /// <summary>
        /// Keeps the given array reference as is; it must hold at least 16 bytes before ToByteArray
        /// copies from it.
        /// </summary>
        public AuthenticationChallengeResponsePayload(bool authenticationPossible, byte[] authenticationRandomNumber)
        {
            AuthenticationPossible = authenticationPossible;
            AuthenticationRandomNumber = authenticationRandomNumber;
        }

        public override void SetFromByteArray(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // Only an exact 17-byte length passes; a 16 or 18-byte array throws before any
            // property changes, so the previous values stay intact.
            if (data.Length != PacketLength)
            {
                throw new ArgumentOutOfRangeException(string.Format(ExceptionMessages.WrongArrayLengthMessageFormat, GetType().Name, PacketLength, data.Length));
            }

            // Only bit 0 of the first byte is read; the other bits of byte 0 are ignored.
            AuthenticationPossible = data[0].GetBitValue(0);

            // A new array is allocated on every parse, so the property never shares storage with
            // the caller's input buffer.
            AuthenticationRandomNumber = new byte[AuthenticationNumberLength];
            Buffer.BlockCopy(data, 1, AuthenticationRandomNumber, 0, AuthenticationNumberLength);
        }

        protected override byte[] ToByteArray()
        {
            byte[] payload = new byte[PacketLength];

            // Byte 0 starts as zero and only bit 0 is written, through SetBitValue.
            payload[0] = payload[0].SetBitValue(0, AuthenticationPossible);
            // Copies exactly 16 bytes to offsets 1 to 16; any bytes past the 16th in the property
            // are left out.
            Buffer.BlockCopy(AuthenticationRandomNumber, 0, payload, 1, AuthenticationNumberLength);

            return payload;
        }

        /// <summary>
        /// The random number is shown as dash-separated hex pairs, so bytes 0x0A and 0xFF appear as
        /// 0A-FF.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "{0}: {{AuthenticationPossible: {1}, AuthenticationRandomNumber: {2}}}",
                nameof(AuthenticationChallengeResponsePayload),
                AuthenticationPossible,
                BitConverter.ToString(AuthenticationRandomNumber));
        }
    }
}
