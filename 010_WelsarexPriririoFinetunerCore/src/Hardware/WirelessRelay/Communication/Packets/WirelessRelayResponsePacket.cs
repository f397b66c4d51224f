namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets
{
    using System;
    using System.Linq;
    using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;
    using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;
    using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Utility;
    using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads;

    /// <summary>
    /// Wireless relay response packet.
    /// </summary>
    public class WirelessRelayResponsePacket : BaseWirelessRelayPacket
    {
        /// <summary>
        /// Header size.
        /// </summary>
        private readonly int headerSize = 6; // Type, length, packetId, response, status and transceiver states


        /// <summary>
        /// Six header bytes plus two CRC bytes; an empty payload still needs 8 bytes.
        /// </summary>
        public const int MinimumPacketSize = 8; // Header + CRC

        /// <summary>
        /// Wireless relay response.
        /// </summary>
        private WirelessRelayResponse response;

        /// <summary>
        /// Wireless relay component the response came from.
        /// </summary>
        private WirelessRelayComponent responseSource;

        /// <summary>
        /// Wireless relay error code.
        /// </summary>
        private WirelessRelayErrorCode errorCode;

        /// <summary>
        /// Wireless relay state.
        /// </summary>
        private WirelessRelayMainControllerState state;

        /// <summary>
        /// Wireless relay state of NRF transceiver A.
        /// </summary>
        private WirelessRelayRfTransceiverState stateNrfA;

        /// <summary>
        /// Wireless relay state of NRF transceiver B.
        /// </summary>
        private WirelessRelayRfTransceiverState stateNrfB;

        /// <summary>
        /// Audio streaming is ongoing.
        /// </summary>
        private bool audioStreaming;

        /// <summary>
        /// Constructor for a response packet.
        /// </summary>
        public WirelessRelayResponsePacket()
            : base(WirelessRelayPacketTag.Response)
        {
        }

        /// <summary>
        /// Gets header size.
        /// </summary>
        /// <value> The size of the header.</value>
        public override int HeaderSize
        {
            get
            {
                return headerSize;
            }
        }

        /// <summary>
        /// Gets or sets response to Wireless relay command.
        /// </summary>
        /// <value> The response.</value>
        public WirelessRelayResponse Response
        {
            get { return response; }
            set { response = value; }
        }

        /// <summary>
        /// Gets or sets wireless relay component source.
        /// </summary>
        /// <value> The response source.</value>
        public WirelessRelayComponent ResponseSource
        {
            get { return responseSource; }
            set { responseSource = value; }
        }

        /// <summary>
        /// Gets or sets wireless relay error code.
        /// </summary>
        /// <value> The error code.</value>
        public WirelessRelayErrorCode ErrorCode
        {
            get
            {
                return errorCode;
            }

            set
            {
                errorCode = value;
            }
        }

        /// <summary>
        /// Gets or sets wireless relay state.
        /// </summary>
        /// <value> The state.</value>
        public WirelessRelayMainControllerState State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// Gets or sets nRF transceiver state.
        /// </summary>
        /// <value> The state nrf a.</value>
        public WirelessRelayRfTransceiverState StateNrfA
        {
            get { return stateNrfA; }
            set { stateNrfA = value; }
        }

        /// <summary>
        /// Gets or sets nRF transceiver state.
        /// </summary>
        /// <value> The state nrf b.</value>
        public WirelessRelayRfTransceiverState StateNrfB
        {
            get { return stateNrfB; }
            set { stateNrfB = value; }
        }

        /// <summary>
        /// true if streaming audio.
        /// </summary>
        /// <value> The audio streaming.</value>
        public bool AudioStreaming
        {
            get { return audioStreaming; }
            set { audioStreaming = value; }
        }

        protected override byte[] PacketData()
        {
            int payloadSize = Payload?.AsByteArray.Length ?? 0;

            byte[] data = new byte[HeaderSize + payloadSize];
            data[0] = (byte)PacketTag;
            data[1] = (byte)(HeaderSize + payloadSize);
            data[2] = PacketId;
            data[3] = (byte)ResponseSource;
            // Same bit layout as the command packet: source in bits 0..1, response in bits 2..7.
            data[3] |= (byte)((byte)Response << 2);
            data[4] = (byte)State;
            // State uses the low nibble and the error code the high nibble.
            data[4] |= (byte)((byte)ErrorCode << 4);
            data[5] = (byte)StateNrfA;
            // Transceiver A in bits 0..2, B in bits 3..5, the audio flag in bit 6.
            data[5] |= (byte)((byte)StateNrfB << 3);

            if (AudioStreaming)
                data[5] |= (byte)(1 << 6);

            if (Payload != null)
                Buffer.BlockCopy(Payload.AsByteArray, 0, data, HeaderSize, payloadSize);

            return data;
        }

        /// <summary>
        /// Loads wireless relay packet from byte array.
        /// </summary>
        /// <param name="data"> Raw packet data.</param>
        public override void SetFromByteArray(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            // Data set doesn't contain a complete data set.
            if (data.Length < MinimumPacketSize)
                throw new ArgumentException(
                    $"The SetFromByteArray to {GetType().Name} does not contain {MinimumPacketSize} bytes, size: {data.Length}");

            // Calculate CRC16
            byte[] pkt = new byte[data.Length - 2];
            // The last two bytes of the buffer are the received CRC, in the same little-endian
            // order as the computed one.
            byte[] crc = new byte[2];
            Buffer.BlockCopy(data, 0, pkt, 0, pkt.Length);
            Buffer.BlockCopy(data, data.Length - 2, crc, 0, crc.Length);
            var crc16 = ByteDataConverter.GetBytes(
                CalculateCrc.Crc16Ccitt(
                    pkt,
                    CrcPoly,
                    CrcOffset),
                Endianness.LittleEndian,
                2);
            // The CRC is checked before any field is read, so a corrupt buffer is rejected as a
            // whole.
            if (!crc.SequenceEqual(crc16))
            {
                throw new ArgumentOutOfRangeException("Failed to construct " + GetType().Name + " from padkack");
            }

            // Check packet sanity
            if (data[0] != (byte)PacketTag)
            {
                throw new ArgumentException(
                    "Failed to construct " + GetType().Name + " from packet");
            }

            // Check packet size
            if (data[1] != data.Length - 2)
            {
                throw new ArgumentException(
                    "Failed to construct " + GetType().Name + " from packet, payload size incorrect");
            }

            // Read packet data
            PacketId = data[2];

            // Every field is range-checked against its enum before anything is assigned, so a bad
            // response or source leaves those properties unchanged.
            var responseType = (byte)(data[3] >> 2);
            if (!Enum.IsDefined(typeof(WirelessRelayResponse), responseType))
            {
                throw new ArgumentException(
                    "Failed to construct " + GetType().Name + " from packet, response type");
            }

            var commandTypeSource = (byte)(data[3] & 0x03); // 2 bits on
            if (!Enum.IsDefined(typeof(WirelessRelayComponent), commandTypeSource))
            {
                throw new ArgumentException(
                    "Failed to construct " + GetType().Name + " from packet, command source");
            }

            Response = (WirelessRelayResponse)responseType;
            ResponseSource = (WirelessRelayComponent)commandTypeSource;

            // E.g. 0x52 gives error code 5 and state 2.
            var statusErrorCode = (byte)(data[4] >> 4);
            if (!Enum.IsDefined(typeof(WirelessRelayErrorCode), statusErrorCode))
            {
                throw new ArgumentException(
                    "Failed to construct " + GetType().Name + " from packet, error code");
            }

            var statusState = (byte)(data[4] & 0x0F);
            if (!Enum.IsDefined(typeof(WirelessRelayMainControllerState), statusState))
            {
                throw new ArgumentException(
                    "Failed to construct " + GetType().Name + " from packet, state");
            }

            ErrorCode = (WirelessRelayErrorCode)statusErrorCode;
            State = (WirelessRelayMainControllerState)statusState;

            var transceiverNrfA = (byte)(data[5] & 0x07); // ((2^3)-1) === 3 bits on.
            if (!Enum.IsDefined(typeof(WirelessRelayRfTransceiverState), transceiverNrfA))
            {
                throw new ArgumentException(
                    "Failed to construct " + GetType().Name + " from packet, error code");
            }

            // Mask 0x38 keeps bits 3..5 before shifting; e.g. 0x1A gives A = 2 and B = 3.
            var transceiverNrfB = (byte)((data[5] & 0x38) >> 3);
            if (!Enum.IsDefined(typeof(WirelessRelayRfTransceiverState), transceiverNrfB))
            {
                throw new ArgumentException(
                    "Failed to construct " + GetType().Name + " from packet, error code");
            }

            StateNrfA = (WirelessRelayRfTransceiverState)transceiverNrfA;
            StateNrfB = (WirelessRelayRfTransceiverState)transceiverNrfB;

            AudioStreaming = data[5].GetBitValue(6);

            // When an error code is set the payload is not parsed and Payload keeps its previous
            // value.
            if (ErrorCode != WirelessRelayErrorCode.NoError)
                return;

            // Payload length is the buffer minus header and CRC; e.g. 12 bytes gives 12 - 2 - 6 =
            // 4.
            byte[] payload = new byte[pkt.Length - HeaderSize];
            Buffer.BlockCopy(data, HeaderSize, payload, 0, payload.Length);

            // The response type decides which payload class decodes the bytes.
            switch (Response)
            {
                case WirelessRelayResponse.AuthenticationChallenge:
                    Payload = new AuthenticationChallengeResponsePayload();
                    break;

                case WirelessRelayResponse.Authentication:
                    Payload = new AuthenticationResponsePayload();
                    break;

                case WirelessRelayResponse.SerialNumber:
                    Payload = new SerialNumberResponsePayload();
                    break;

                case WirelessRelayResponse.Settings:
                    Payload = new WirelessRelaySettingsResponsePayload();
                    break;

                case WirelessRelayResponse.State:
                    Payload = new WirelessRelayStateResponsePayload();
                    break;

                case WirelessRelayResponse.RemoteControl:
                    Payload = new RemoteControlResponsePayload();
                    break;

                case WirelessRelayResponse.StartWi2cSession:
                    Payload = new StartWi2cSessionResponsePayload();
                    break;

                case WirelessRelayResponse.Wi2cPacket:
                    Payload = new Wi2cPacketResponsePayload();
                    break;

                case WirelessRelayResponse.Inquiry:
                    Payload = new InquiryResponsePayload();
                    break;

                default:
                    {
                        // Not a well defined packet, left as payload for debugging purposes.
                        Payload = new UndefinedPacket();
                    }

                    break;
            }

            // Each payload class parses its own bytes and may throw on content it rejects.
            Payload.SetFromByteArray(payload);
        }

        public override string ToString()
        {
            return $@"{base.ToString()}
WirelessRelayResponsePacket {{
	HeaderSize={HeaderSize}
	Response={Response}
	ResponseSource={ResponseSource}
	ErrorCode={ErrorCode}
	State={State}
	TransceiverNrfState=A/B: {StateNrfA}/{StateNrfB}
	AudioStreaming={AudioStreaming}
	Payload={Payload}
}}";
        }
    }
}
