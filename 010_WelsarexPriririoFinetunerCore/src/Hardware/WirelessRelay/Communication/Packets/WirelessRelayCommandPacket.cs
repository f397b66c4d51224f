namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets
{
    using System;

    /// <summary>
    /// Wireless relay Command packet.
    /// </summary>
    public class WirelessRelayCommandPacket : BaseWirelessRelayPacket
    {
        /// <summary>
        /// Wireless relay Command.
        /// </summary>
        private WirelessRelayCommand command;

        /// <summary>
        /// Wireless relay command target (component).
        /// </summary>
        private WirelessRelayComponent commandTarget;

        /// <summary>
        /// Constructor for a Wireless relay Command packet.
        /// </summary>
        public WirelessRelayCommandPacket()
            : base(WirelessRelayPacketTag.Command)
        {
        }

        /// <summary>
        /// Gets or sets Wireless relay Command.
        /// </summary>
        /// <value> The command.</value>
        public WirelessRelayCommand Command
        {
            get { return command; }
            set { command = value; }
        }

        /// <summary>
        /// Gets or sets Wireless relay target.
        /// </summary>
        /// <value> The command target.</value>
        public WirelessRelayComponent CommandTarget
        {
            get { return commandTarget; }
            set { commandTarget = value; }
        }

        protected override byte[] PacketData()
        {
            int payloadSize = Payload?.AsByteArray.Length ?? 0;

            byte[] data = new byte[HeaderSize + payloadSize];
            data[0] = (byte)PacketTag;
            // The length byte counts header plus payload, not the CRC; a payload over 251 bytes
            // would overflow the byte.
            data[1] = (byte)(HeaderSize + payloadSize);
            data[2] = PacketId;
            // Low two bits hold the target and the command is shifted into bits 2..7, so the
            // target must fit in 2 bits and the command in 6.
            data[3] = (byte)CommandTarget;
            data[3] |= (byte)((byte)Command << 2);

            if (Payload != null)
                Buffer.BlockCopy(Payload.AsByteArray, 0, data, HeaderSize, payloadSize);

            return data;
        }

        /// <summary>
        /// Load Wireless relay Command packet from byte array.
        /// </summary>
        /// <param name="data"></param>
        public override void SetFromByteArray(byte[] data)
        {
            // Not supported, we do not unpack commands from the phone.
            throw new NotSupportedException();
        }

        public override string ToString()
        {
            return
                $@"{base.ToString()}
	WirelessRelayCommandPacket {{
		Command={Command}
		CommandTarget={CommandTarget}
		Payload={Payload}
	}}";
        }
    }
}
