namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Wi2c
{
    using System;

    using Welsarex.Core.Math;
    using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;
    using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

    /// <summary>
    /// Command packet for I2C - Receiver
    /// </summary>
    public class Wi2cMasterReceiverCommandPacket : BaseWi2CPacket
    {
        /// <summary>
        /// Defines the minimum number of bytes to read
        /// </summary>
        public const int MinimumNumberOfBytesToRead = 1;

        /// <summary>
        /// Defines the maximum number of bytes to read
        /// </summary>
        public const int MaximumNumberOfBytesToRead = 13;

        /// <summary>
        /// Defaults to 1, the minimum, because zero cannot be encoded.
        /// </summary>
        private int numberOfBytesToRead = 1;

        /// <summary>
        /// Defines the number of bytes to read
        /// </summary>
        public int NumberOfBytesToRead
        {
            get => this.numberOfBytesToRead;

            // Values outside 1..13 are clamped silently, so callers must chunk longer reads
            // themselves.
            set => this.numberOfBytesToRead = NumericalUtility.Constrain(value, MinimumNumberOfBytesToRead, MaximumNumberOfBytesToRead);
        }

        /// <summary>
        /// Gets or sets the I2C code
        /// </summary>
        public I2cReceiverCode I2cCode { get; set; }

        /// <summary>
        /// Gets or sets the I2C device address
        /// </summary>
        public byte I2cDeviceAddress { get; set; }

        /// <summary>
        /// Generates a byte array from the object
        /// </summary>
        protected override byte[] ToByteArray()
        {
            var wi2CPacketIdBytes = ByteDataConverter.GetBytes(PacketId, Endianness.Left, PacketIdSize);
            var packetData = new byte[AesCounterLength];

            // Count goes in the high nibble and code in the low nibble. For example, 13 bytes with
            // code 2 give 0xD2.
            packetData[0] =
                (byte)(((NumberOfBytesToRead << 4) | (byte)I2cCode) & 0xff);

            // Only start codes carry the device address; continuation reads leave byte 1 zero.
            if (I2cCode == I2cReceiverCode.StartReceiving ||
                I2cCode == I2cReceiverCode.StartReceivingButContinue)
            {
                // Shifts the 7-bit address left and sets bit 0, the I2C read flag. For example,
                // address 0x50 becomes 0xA1.
                packetData[1] =
                    (byte)(((I2cDeviceAddress << 1) | 1) & 0xff);
            }

            // Low id bytes are echoed inside the encrypted block so the receiver can check the key
            // and id after decrypting.
            packetData[14] = wi2CPacketIdBytes[3];
            packetData[15] = wi2CPacketIdBytes[4];

            // Encryption must follow the fill of all 16 bytes, and PacketId, Random and the key
            // must already be set.
            EncryptDecryptPacketData(packetData);

            var packetBytes = new byte[Size];
            // The id goes out in clear text because the receiver needs it to rebuild the counter
            // block before decrypting.
            System.Buffer.BlockCopy(wi2CPacketIdBytes, 0, packetBytes, 0, wi2CPacketIdBytes.Length);
            System.Buffer.BlockCopy(packetData, 0, packetBytes, wi2CPacketIdBytes.Length, packetData.Length);
            return packetBytes;
        }

        /// <summary>
        /// Sets the properties of the class up using a byte array
        /// </summary>
        /// <param name="data">Packet data in binary format</param>
        public override void SetFromByteArray(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (data.Length != Size)
            {
                throw new ArgumentOutOfRangeException(
                    string.Format(
                        Resources.IncomingDataIsNotTheCorrectSize,
                        GetType().Name,
                        Size,
                        data.Length));
            }

            var wi2CPacketIdBytes = new byte[PacketIdSize];
            System.Buffer.BlockCopy(data, 0, wi2CPacketIdBytes, 0, wi2CPacketIdBytes.Length);

            PacketId = ByteDataConverter.GetInt64FromBytes(wi2CPacketIdBytes, Endianness.Left, PacketIdSize);

            var packetData = new byte[AesCounterLength];
            System.Buffer.BlockCopy(data, wi2CPacketIdBytes.Length, packetData, 0, AesCounterLength);

            EncryptDecryptPacketData(packetData);

            if (packetData[14] != wi2CPacketIdBytes[3] || packetData[15] != wi2CPacketIdBytes[4])
            {
                throw new ArgumentException(Resources.InvalidPacketWrongKeyOrPacketIdDoesNotMatch);
            }

            // A count nibble of zero is clamped up to 1 by the property.
            NumberOfBytesToRead = packetData[0] >> 4;
            this.I2cCode = (I2cReceiverCode)(packetData[0] & 0x0f);

            if (this.I2cCode == I2cReceiverCode.StartReceiving ||
                this.I2cCode == I2cReceiverCode.StartReceivingButContinue)
            {
                // Dropping bit 0 removes the read flag and recovers the 7-bit address; for other
                // codes the address keeps its previous value.
                I2cDeviceAddress = (byte)(packetData[1] >> 1);
            }
        }

        /// <summary>
        /// Returns a string representation of this class
        /// </summary>
        public override string ToString()
        {
            var stringValue = base.ToString() +
                              string.Format(
                                  "{{ Count = {0} }}{{ Code = {1} }}{{ I2CDeviceAddress = {2} }}",
                                  NumberOfBytesToRead,
                                  this.I2cCode,
                                  I2cDeviceAddress);

            return stringValue;
        }
    }
}
