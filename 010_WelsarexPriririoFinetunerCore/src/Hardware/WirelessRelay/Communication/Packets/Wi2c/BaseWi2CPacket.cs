namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Wi2c
{
    using System;

    using Welsarex.Core.Math;
    using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;
    using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Encryption;
    using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

    /// <summary>
    /// Base Wi2C Packet
    /// </summary>
    public abstract class BaseWi2CPacket : BasePacket
    {
        /// <summary>
        /// Defines the size of command packets (in bytes)
        /// </summary>
        public const int Size = 21;

        /// <summary>
        /// Defines the maximum packet Id value
        /// </summary>
        public const long MaximumPacketIdValue = 1099511627775;

        /// <summary>
        /// Defines the number of bytes that will
        /// be used from the <c>PacketId</c> property
        /// </summary>
        protected const int PacketIdSize = 5;

        /// <summary>
        /// Defines the size of the AES encryption of
        /// <c>PacketId</c>, <c>Random</c> and the counter padding
        /// </summary>
        protected const int AesCounterLength = 16;

        /// <summary>
        /// Fills the counter block after the id and Random bytes, so the three lengths together
        /// must total 16.
        /// </summary>
        private readonly byte[] counterPadding = new byte[0];

        private long packetId;

        /// <summary>
        /// Represents the sequence number of the packet
        /// </summary>
        public long PacketId
        {
            get => this.packetId;

            // Unlike session data, an out-of-range id is clamped to the nearest bound instead of
            // being reset to 0.
            set => this.packetId = NumericalUtility.Constrain(value, 0, MaximumPacketIdValue);
        }

        /// <summary>
        /// Gets or sets the key to use for I2C encryption
        /// </summary>
        public byte[] I2cSlaveAesKey { get; set; }

        /// <summary>
        /// Gets or sets the AES 128 Provider
        /// </summary>
        public IAes128EcbEncryptionProvider Aes128EcbEncryptionProvider { get; set; }

        /// <summary>
        /// Gets or sets the random value to use for encryption
        /// </summary>
        public byte[] Random { get; set; }

        /// <summary>
        /// Creates the byte array to use with the AES provider
        /// from <c><see cref="PacketId"/></c>, <c><see cref="Random"/></c>
        /// and the counter padding.
        /// </summary>
        private byte[] GetBytesToEncryptAndDecrypt()
        {
            // The 5-byte id starts the counter block, so each packet id gives a different
            // keystream for the same key and Random.
            var packetIdBytes = ByteDataConverter.GetBytes(PacketId, Endianness.Left, PacketIdSize);
            var aesCounterBytes = new byte[AesCounterLength];

            System.Buffer.BlockCopy(packetIdBytes, 0, aesCounterBytes, 0, packetIdBytes.Length);
            // Random is copied in whole with no length check; an oversized array makes the copy
            // throw.
            System.Buffer.BlockCopy(Random, 0, aesCounterBytes, packetIdBytes.Length, Random.Length);
            System.Buffer.BlockCopy(this.counterPadding, 0, aesCounterBytes, packetIdBytes.Length + Random.Length, this.counterPadding.Length);

            return aesCounterBytes;
        }

        private byte[] GetBytesFromAes()
        {
            // Falls back to a fresh Aes128Ecb provider when none is injected.
            var aesProvider = this.Aes128EcbEncryptionProvider ?? new Aes128Ecb();
            aesProvider.Key = this.I2cSlaveAesKey;

            return aesProvider.Encrypt(GetBytesToEncryptAndDecrypt());
        }

        /// <summary>
        /// Encrypts/decrypts data in the packet with the AES provider
        /// </summary>
        protected void EncryptDecryptPacketData(byte[] packetData)
        {
            if (packetData.Length != AesCounterLength)
            {
                throw new ArgumentOutOfRangeException(Resources.BaseWi2CPacketTheBytesToCompareMustBeTheSameLength);
            }

            // AES encrypts the counter block and the result is XORed with the payload, so the same
            // call both encrypts and decrypts.
            var aesBytes = this.GetBytesFromAes();

            for (var i = 0; i < AesCounterLength; i++)
            {
                packetData[i] ^= aesBytes[i];
            }
        }
    }
}
