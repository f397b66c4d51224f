namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Wi2c
{
    /// <summary>
    /// Contains additional security data to use in I2C packet generation
    /// </summary>
    public class Wi2cSessionData
    {
        /// <summary>
        /// Defines the maximum Packet ID value
        /// </summary>
        public const long MaximumWi2CPacketIdValue = 1099511627775;

        /// <summary>
        /// Stored packet ids stay within 0..MaximumWi2CPacketIdValue, which is 2^40-1 and fits the
        /// 5-byte id field.
        /// </summary>
        private long wi2cPacketId;

        /// <summary>
        /// Gets or sets the key to use for I2C encryption
        /// </summary>
        public byte[] DeviceKey { get; set; }

        /// <summary>
        /// Gets or sets the packet ID to use for I2C encryption
        /// </summary>
        public long Wi2CPacketId
        {
            get => this.wi2cPacketId;

            // An out-of-range value resets the id to 0 instead of clamping it, so going past the
            // maximum wraps around.
            set => this.wi2cPacketId = value < 0 || MaximumWi2CPacketIdValue < value ? 0 : value;
        }

        /// <summary>
        /// Gets or sets the random value to use for I2C encryption
        /// </summary>
        public byte[] Random { get; set; }
    }
}
