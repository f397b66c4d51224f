using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Wi2c
{
    /// <summary>
    /// Command packet that writes bytes to an I2C slave. The wire form is 21 bytes: a 5-byte
    /// big-endian timestamp taken from PacketId, then a 16-byte block that is encrypted and ends
    /// with a repeat of the two lowest timestamp bytes.
    /// </summary>
    public class Wi2cMasterTransmitterCommandPacket : BaseWi2CPacket
    {
        /// <summary>
        ///     The minimum number of bytes to write.
        /// </summary>
        public const int MinimumNumberOfBytesToWrite = 1;

        /// <summary>
        ///     The maximum number of bytes to write.
        /// </summary>
        public const int MaximumNumberOfBytesToWrite = 13;

        /// <summary>
        ///     Backing field for <see cref="I2cCode"/>.
        /// </summary>
        private I2cTransmitterCode i2cCode;

        /// <summary>
        ///     Backing field for <see cref="I2cDeviceAddress"/>.
        /// </summary>
        private byte i2cDeviceAddress;

        /// <summary>
        ///     Backing field for <see cref="DataBytes"/>.
        /// </summary>
        private byte[] dataBytes;

        /// <summary>
        ///     Gets the number of bytes to write.
        /// </summary>
        /// <value>The number of bytes to write.</value>
        public int NumberOfBytesToWrite
        {
            get
            {
                // Address codes count the device address byte as one written byte, so 13 data
                // bytes with an address code give 14. The count is shifted into the upper four
                // bits of byte 0, which hold at most 15.
                return (I2cCode == I2cTransmitterCode.Address7BitInclWrite || I2cCode == I2cTransmitterCode.Address10BitInclWriteAndRead ? 1 : 0) + (this.dataBytes?.Length ?? 0);
            }
        }

        /// <summary>
        ///     Gets or sets the wi2c code.
        /// </summary>
        /// <value>The wi2c code.</value>
        public I2cTransmitterCode I2cCode
        {
            get { return this.i2cCode; }
            set { this.i2cCode = value; }
        }

        /// <summary>
        ///     Gets or sets the address of the slave I2C device.
        /// </summary>
        /// <value>The I2C device address.</value>
        public byte I2cDeviceAddress
        {
            get { return this.i2cDeviceAddress; }
            set { this.i2cDeviceAddress = value; }
        }

        /// <summary>
        ///     Gets or sets the data bytes.
        /// </summary>
        /// <value>The data bytes.</value>
        /// <exception cref="ArgumentNullException">DataBytes</exception>
        /// <exception cref="ArgumentOutOfRangeException">DataBytes</exception>
        public byte[] DataBytes
        {
            get { return this.dataBytes; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(DataBytes));
                }

                if (value.Length < MinimumNumberOfBytesToWrite || value.Length > MaximumNumberOfBytesToWrite)
                {
                    throw new ArgumentOutOfRangeException(nameof(DataBytes));
                }

                this.dataBytes = value;
            }
        }

        /// <summary>
        /// Throws when DataBytes was never set, since the data length drives both the header and
        /// the copy.
        /// </summary>
        protected override byte[] ToByteArray()
        {
            if (this.dataBytes == null)
            {
                throw new ArgumentNullException(nameof(DataBytes));
            }

            // Only the lowest five bytes of PacketId are sent, so higher bits are lost on the
            // wire.
            byte[] timestampBytes = ByteDataConverter.GetBytes(PacketId, Endianness.BigEndian, 5);
            // Unused bytes between the data and the timestamp tail stay zero. Thirteen data bytes
            // after an address byte end at index 14, which the timestamp tail then overwrites.
            byte[] remainingPayloadBytes = new byte[16];

            // The first byte is the length of the payload and the I2C code
            remainingPayloadBytes[0] = (byte)((NumberOfBytesToWrite << 4) | (byte)I2cCode);
            
            if (I2cCode == I2cTransmitterCode.Address7BitInclWrite || I2cCode == I2cTransmitterCode.Address10BitInclWriteAndRead)
            {
                // The second byte contains the I2C device address
                remainingPayloadBytes[1] = (byte)(I2cDeviceAddress << 1);

                // Copy the data bytes after the device address
                Buffer.BlockCopy(this.dataBytes, 0, remainingPayloadBytes, 2, this.dataBytes.Length);
            }
            else
            {
                // Copy the data bytes
                Buffer.BlockCopy(this.dataBytes, 0, remainingPayloadBytes, 1, this.dataBytes.Length);
            }

            // The last two bytes repeat the two lowest bytes of the timestamp
            remainingPayloadBytes[14] = timestampBytes[3];
            // The timestamp tail must be written before encryption so the receiver can check it
            // after decrypting.
            remainingPayloadBytes[15] = timestampBytes[4];
            
            // The same call encrypts here and decrypts in SetFromByteArray, so it is applied in
            // place to exactly these 16 bytes.
            EncryptDecryptPacketData(remainingPayloadBytes);

            byte[] payload = new byte[21];

            Buffer.BlockCopy(timestampBytes, 0, payload, 0, timestampBytes.Length);
            // The timestamp is copied in plain form ahead of the encrypted block. Decoding reads
            // it back from these first five bytes.
            Buffer.BlockCopy(remainingPayloadBytes, 0, payload, timestampBytes.Length, remainingPayloadBytes.Length);
            
            return payload;
        }

        public override void SetFromByteArray(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (data.Length != 21)
            {
                throw new ArgumentOutOfRangeException(string.Format(ExceptionMessages.WrongArrayLengthMessageFormat, GetType().Name, 21, data.Length));
            }

            byte[] timestampBytes = new byte[5];
            Buffer.BlockCopy(data, 0, timestampBytes, 0, timestampBytes.Length);
            // The timestamp is read before decrypting because the block's tail is checked against
            // it.
            PacketId = ByteDataConverter.GetInt64FromBytes(timestampBytes, Endianness.BigEndian, 5);

            byte[] remainingPayloadBytes = new byte[16];
            Buffer.BlockCopy(data, timestampBytes.Length, remainingPayloadBytes, 0, 16);
            EncryptDecryptPacketData(remainingPayloadBytes);

            // Verify that the timestamp is the same
            if (remainingPayloadBytes[14] != timestampBytes[3] || remainingPayloadBytes[15] != timestampBytes[4])
            {
                throw new ArgumentException("The timestamp in the payload is different from the timestamp at the end of the message, deeming the packet invalid for usage.");
            }

            // Extract the number of transmitted bytes from the upper 4 bits
            int numberOfTransmittedBytes = remainingPayloadBytes[0] >> 4;

            // The lower 4 bits represent the I2C code
            I2cCode = (I2cTransmitterCode)(remainingPayloadBytes[0] & 0x0F);
            // Decoding keeps the address byte as it was received. ToByteArray shifts the address
            // left by one, so a decode and encode round trip does not give back the same value.
            if (I2cCode == I2cTransmitterCode.Address7BitInclWrite || I2cCode == I2cTransmitterCode.Address10BitInclWriteAndRead)
            {
                // Extract the device address of the I2C device
                I2cDeviceAddress = remainingPayloadBytes[1];

                // Copy the data bytes following the device address
                DataBytes = new byte[numberOfTransmittedBytes - 1];
                // The DataBytes setter limits the count to 1 to 13 bytes before this copy runs,
                // and throws otherwise.
                Buffer.BlockCopy(remainingPayloadBytes, 2, this.dataBytes, 0, numberOfTransmittedBytes - 1);
            }
            else
            {
                // Copy the data bytes
                DataBytes = new byte[numberOfTransmittedBytes];
                Buffer.BlockCopy(remainingPayloadBytes, 1, this.dataBytes, 0, numberOfTransmittedBytes);
            }
        }

        /// <summary>
        /// Throws when DataBytes is null, because BitConverter.ToString rejects null.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "{0}: {{Length: {1}, Wi2cCode: {2}, Wi2cDeviceAddress: {3}, DataBytes: {4}}}",
                nameof(Wi2cMasterTransmitterCommandPacket),
                NumberOfBytesToWrite,
                I2cCode,
                I2cDeviceAddress,
                BitConverter.ToString(DataBytes));
        }
    }
}
