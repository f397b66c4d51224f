/*
 * Gives every relay packet the same framing. Each subclass builds its header and payload bytes in
 * PacketData, and the base appends a CRC-16 CCITT over exactly those bytes, using polynomial
 * 0x1021 and the 0xFFFF offset constant, written as two little-endian bytes. Checksum and
 * ToByteArray each call PacketData again and compute the CRC on their own.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets
{
    using System;
    using System.Linq;
    using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;
    using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;
    using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Utility;

    public abstract class BaseWirelessRelayPacket : BasePacket
    {
        protected const ushort CrcPoly = 0x1021;
        protected const ushort CrcOffset = 0xFFFF;

        /// <summary>
        /// Defaults to 4 header bytes; WirelessRelayResponsePacket overrides it with 6, and Size
        /// uses this virtual value.
        /// </summary>
        public virtual int HeaderSize => headerSize;

        public WirelessRelayPacketTag PacketTag
        {
            get
            {
                return packetTag;
            }
        }

        public byte PacketId
        {
            get { return packetId; }
            set { packetId = value; }
        }

        public int Size
        {
            get
            {
                // Excludes the two CRC bytes. For example, a 4-byte header with a 3-byte payload
                // gives Size 7, while ToByteArray produces 9 bytes.
                return HeaderSize + (Payload?.AsByteArray.Length ?? 0);
            }
        }

        public byte[] Checksum
        {
            get
            {
                // Calculate CRC16
                return ByteDataConverter.GetBytes(
                    CalculateCrc.Crc16Ccitt(
                        PacketData(),
                        CrcPoly,
                        CrcOffset),
                    Endianness.LittleEndian,
                    2);
            }
        }

        private readonly int headerSize = 4; // Type, length, packet id and command

        /// <summary>
        /// Packet type identifier.
        /// </summary>
        private readonly WirelessRelayPacketTag packetTag;

        /// <summary>
        /// Packet ID.
        /// </summary>
        private byte packetId;

        protected BaseWirelessRelayPacket(WirelessRelayPacketTag packetTag)
        {
            this.packetTag = packetTag;
        }

        /// <summary>
        /// Must return the header plus payload without the CRC, because both CRC paths hash exactly
        /// what this returns.
        /// </summary>
        protected abstract byte[] PacketData();

        protected override byte[] ToByteArray()
        {
            var packetData = PacketData();
            var crc16 = ByteDataConverter.GetBytes(
                CalculateCrc.Crc16Ccitt(
                    packetData,
                    CrcPoly,
                    CrcOffset),
                Endianness.LittleEndian,
                2);

            // The CRC follows the data, low byte first, so a receiver can check it against the
            // last two bytes.
            return packetData.Concat(crc16);
        }

        public override string ToString()
        {
            return "WirelessRelayBasePacket{" +
                    $"PacketTag={PacketTag}" + $"PacketId={PacketId}" +
                    $"Size={Size}" +
                    "Checksum=" + BitConverter.ToString(Checksum) +
                    "}";
        }
    }
}
