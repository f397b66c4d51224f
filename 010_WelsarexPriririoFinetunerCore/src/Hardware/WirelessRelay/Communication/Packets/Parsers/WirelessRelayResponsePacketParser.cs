/*
 * Reassembles wireless relay response packets from a byte stream that can arrive in chunks of any
 * size. Its progress is kept in fields, so a packet split across several PushBytes calls is still
 * completed. A three-state machine skips bytes until the sync value 45, reads the next byte as the
 * number of data bytes, then collects that many more. The whole run, including the sync and size
 * bytes, goes to WirelessRelayResponsePacket.SetFromByteArray and is raised through
 * PacketAssembled.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Parsers
{
    using System;
    using System.Collections.Generic;

    using Welsarex.Priririo.Finetuner.Core.Common;
    using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

    public class WirelessRelayResponsePacketParser : IPacketParser
    {
        /// <summary>
        /// Current step of the state machine; a new parser starts in SearchingForSyncByte because
        /// that member is zero.
        /// </summary>
        private ParseState state;

        private int bytesRemainingToParse;

        /// <summary>
        /// Data byte count taken from the size byte, so 0 to 255; the packet is complete once
        /// totalBytesParsed reaches it.
        /// </summary>
        private int totalBytesInPacket;

        /// <summary>
        /// Data bytes collected for the current packet; reset to zero after each packet, whether or
        /// not the packet could be built.
        /// </summary>
        private int totalBytesParsed;

        public event EventHandler<PacketAssembledEventArgs> PacketAssembled;

        /// <summary>
        /// Destination for bytes that make up the parsed packet
        /// </summary>
        private readonly List<byte> receivedPacketDataBytes = new List<byte>();

        public void PushBytes(byte[] bytesToParse)
        {
            if (bytesToParse == null)
            {
                throw new ArgumentNullException("bytesToParse");
            }

            foreach (var currentByte in bytesToParse)
            {
                switch (this.state)
                {
                    case ParseState.SearchingForSyncByte:
                        if (currentByte != 45)
                        {
                            continue;
                        }

                        this.state = ParseState.GettingPacketSize;
                        // Drops the previous packet's bytes so the buffer starts with this sync
                        // byte.
                        this.receivedPacketDataBytes.Clear();
                        this.receivedPacketDataBytes.Add(currentByte);
                        continue;
                    case ParseState.GettingPacketSize:
                        this.bytesRemainingToParse = currentByte;
                        this.state = ParseState.GettingPacketData;
                        this.totalBytesInPacket = this.bytesRemainingToParse;
                        this.receivedPacketDataBytes.Add(currentByte);
                        continue;
                    case ParseState.GettingPacketData:
                        this.receivedPacketDataBytes.Add(currentByte);
                        this.totalBytesParsed++;
                        break;
                    default:
                        continue;
                }

                // Example: the input 45, 3, a, b, c gives the five-byte array [45, 3, a, b, c]
                // once the third data byte brings totalBytesParsed to 3.
                if (this.totalBytesParsed < this.totalBytesInPacket)
                {
                    continue;
                }

                // Errors from building the packet or from an event handler are only logged, so
                // bytes after a bad packet are still parsed.
                try
                {
                    var packet = new WirelessRelayResponsePacket();
                    packet.SetFromByteArray(this.receivedPacketDataBytes.ToArray());
                    this.PacketAssembled?.Invoke(this, new PacketAssembledEventArgs(packet));
                }
                catch (Exception ex)
                {
                    PortableLogger.Instance.Error(
                        GetType().Name,
                        ex.Message + " at " + ex.StackTrace);
                }

                // Any bytes left in the same array are scanned for the next sync byte.
                this.totalBytesParsed = 0;
                this.state = ParseState.SearchingForSyncByte;
            }
        }

        private enum ParseState
        {
            /// <summary>
            /// Look for the start of the packet - the sync byte
            /// </summary>
            SearchingForSyncByte = 0,

            /// <summary>
            /// Read the byte that holds the packet size
            /// </summary>
            GettingPacketSize = 1,

            /// <summary>
            /// Collect the data bytes of the packet
            /// </summary>
            GettingPacketData = 2
        }
    }
}
