namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Wi2c
{
    using System;

    using Welsarex.Core.Math;
    using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;

    /// <summary>
    /// Container for I2C Master Acknowledgement packet
    /// </summary>
    public class Wi2cMasterAcknowledgementPacket : BaseWi2CPacket
    {
        /// <summary>
        /// Defines the minimum number of bytes to read
        /// </summary>
        public const int MinimumBytesRead = 1;

        /// <summary>
        /// Defines the maximum number of bytes to read
        /// </summary>
        public const int MaximumBytesRead = 13;

        /// <summary>
        /// Clamped to 1..13, so a decoded count of zero still yields one data byte.
        /// </summary>
        private int numberOfAcknowledgementsOrBytesRead;

        /// <summary>
        /// Defines the number of acknowledgements or bytes read
        /// </summary>
        public int NumberOfAcknowledgementsOrBytesRead
        {
            get => this.numberOfAcknowledgementsOrBytesRead;

            // Clamping happens before the DataBytes copy, which keeps the copy inside the 16-byte
            // block (1 + 13 ≤ 16).
            set => this.numberOfAcknowledgementsOrBytesRead = NumericalUtility.Constrain(value, MinimumBytesRead, MaximumBytesRead);
        }

        /// <summary>
        /// Gets or sets an array of data bytes
        /// </summary>
        public byte[] DataBytes { get; set; }

        /// <summary>
        /// Generates byte array from object (Not supported by MasterAcknowledgementPacket)
        /// </summary>
        protected override byte[] ToByteArray()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Sets the packets properties from a byte array
        /// </summary>
        /// <param name="data">Data to set properties up from</param>
        public override void SetFromByteArray(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // Packet layout is a 5-byte plaintext id followed by a 16-byte encrypted block, 21
            // bytes in all.
            if (data.Length != Size)
            {
                throw new ArgumentOutOfRangeException(string.Format(Resources.IncomingDataNotTheCorrectSizeExpected, GetType().Name, Size, data.Length));
            }

            var wi2CPacketIdBytes = new byte[PacketIdSize];
            System.Buffer.BlockCopy(data, 0, wi2CPacketIdBytes, 0, wi2CPacketIdBytes.Length);

            PacketId = ByteDataConverter.GetInt64FromBytes(wi2CPacketIdBytes, Endianness.Left, PacketIdSize);

            var packetData = new byte[AesCounterLength];
            System.Buffer.BlockCopy(data, wi2CPacketIdBytes.Length, packetData, 0, AesCounterLength);

            EncryptDecryptPacketData(packetData);

            // The last two decrypted bytes must equal id bytes 3 and 4; a mismatch means a wrong
            // key or a corrupted id.
            if (packetData[14] != wi2CPacketIdBytes[3] || packetData[15] != wi2CPacketIdBytes[4])
            {
                throw new ArgumentException(Resources.InvalidPacketWrongKeyOrPacketIdDoesNotMatch);
            }

            // The high nibble carries the count. For example, 0x53 gives 5 data bytes starting at
            // offset 1.
            NumberOfAcknowledgementsOrBytesRead = packetData[0] >> 4 & 0x0f;
            DataBytes = new byte[NumberOfAcknowledgementsOrBytesRead];
            System.Buffer.BlockCopy(packetData, 1, DataBytes, 0, NumberOfAcknowledgementsOrBytesRead);
        }

        /// <summary>
        /// Returns a string representation of this class
        /// </summary>
        public override string ToString()
        {
            // Throws if the key, Random or DataBytes is null.
            var text = string.Concat(" { PacketId = ", PacketId, " }", " { ", "Count", " = ", NumberOfAcknowledgementsOrBytesRead, " }", " { ", "Key", " = ", BitConverter.ToString(I2cSlaveAesKey), " }", " { ", "Random", " = ", BitConverter.ToString(Random), " }", " { ", "DataBytes", " = ", BitConverter.ToString(DataBytes), " }");

            return text;
        }
    }
}
