/*
 * Drives a D Coil T through an ICoilSocket. Firmware is streamed in 1024-byte blocks and then
 * checked against the coil's acks and CRC. The device revision is rewritten with a checksummed
 * command. Incoming 64-bit frames are decoded into the public properties. ReadResult hands each
 * raw read to ReadResponseHandler and routes the frame by bits 8 and 9 to either the state decoder
 * or the ID decoder. The constructor starts a read right away and UpdateDeviceRevision reads again
 * afterwards, so the properties hold only what the last handled frames carried.
 */
namespace Dradedor.Core.Hardware.Coils.DCoilT
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Contracts.Connectivity;
    using Contracts.Coils;
    using Dradedor.Core.CommonTypes;
    using Dradedor.Core.Utility.Common;
    using Dradedor.Core.Utility.Common.Contracts.Hash;

    internal class DCoilTDevice : IProcessorCoil
    {
        private readonly ICoilSocket coilSocket;

        public DCoilTDevice(ICoilSocket coilSocket)
        {
            this.coilSocket = coilSocket;
            this.ReadDeviceRevision();
        }

        public ProcessorCoilInformation Information
        {
            get;
            private set;
        }

        public int DetectedImplantId
        {
            get;
            private set;
        }

        public DCoilTState State
        {
            get;
            private set;
        }

        public DCoilTConfiguration Configuration
        {
            get;
            private set;
        }

        public int RfVoltage
        {
            get;
            private set;
        }

        public void WriteFirmwareImage(byte[] firmware)
        {
            var blockCount = 0;
            var ackResponses = new List<byte[]>();
            this.coilSocket.SendCommand(0x80);
            for (var offset = 0; offset < firmware.Length; offset += (1024))
            {
                // Blocks are a full 1024 bytes until less than that remains. For example, 2500
                // bytes give blocks of 1024, 1024 and 452 and a blockCount of 3.
                var block = new byte[(offset <= firmware.Length - 1024) ? 1024 : firmware.Length - offset];
                Array.Copy(firmware, offset, block, 0, block.Length);
                this.coilSocket.Write(block, ack => { ackResponses.Add(ack); });
                blockCount++;
            }

            // The flush callback judges the whole transfer. An empty image sends no blocks, so the
            // check always fails for it.
            this.coilSocket.Flush(crcResponse => this.WasFirmwareSuccessful(crcResponse, firmware, blockCount, ackResponses));
        }

        public void UpdateDeviceRevision(int deviceRevision)
        {
            // Information comes from the last decoded ID frame. Only bytes 0 to 2 of the serial
            // number are sent, which are its low 24 bits on a little-endian platform.
            var serialNumber = BitConverter.GetBytes(this.Information.SerialNumber);
            var command = new byte[] { 0xD4, (byte)deviceRevision, serialNumber[0], serialNumber[1], serialNumber[2], 0x00 };
            // The CRC8 covers the first five bytes, each with its bits reversed, and the result is
            // reversed back into byte 5. The checksum is therefore taken over mirrored bit order.
            var commandWithoutCrc = command.Take(5).ToArray();
            for (var i = 0; i < commandWithoutCrc.Length; i++)
            {
                commandWithoutCrc[i] = this.ReverseBits(commandWithoutCrc[i]);
            }

            var crc = HashFactory.CRC8().Compute(commandWithoutCrc)[0];
            command[5] = this.ReverseBits(crc);

            this.coilSocket.SendCommand(0x20, command, true);
            // Reading again refreshes Information with the revision the coil now reports.
            this.ReadDeviceRevision();
        }

        private void ReadDeviceRevision()
        {
            this.coilSocket.StartRead();
            this.coilSocket.Read(this.ReadResult);
        }

        private byte ReverseBits(byte data)
        {
            // Wraps the byte in a BitArray, reverses the bit order and packs it back into a single
            // byte.
            return new BitArray(new[] { data }).Reverse().ToBytes(false)[0];
        }

        private bool WasFirmwareSuccessful(byte[] crcResponse, byte[] firmware, int blocksLoaded, List<byte[]> blockResponses)
        {
            // Fails when nothing was sent or when the number of acks differs from the number of
            // blocks written.
            if ((blocksLoaded == 0) || (blocksLoaded != blockResponses.Count))
            {
                return false;
            }

            foreach (var blockResponse in blockResponses)
            {
                // Each ack must be exactly the single byte 0x06.
                if ((blockResponse.Length != 1) || (blockResponse[0] != 0x06))
                {
                    return false;
                }
            }

            var calculatedCrc = HashFactory.CRC16(0x1021, 0x0000, false, true).Compute(firmware);
            // The coil returns its CRC with the two bytes in the opposite order to the computed
            // one, so crcResponse must hold at least two bytes.
            return (calculatedCrc[0] == crcResponse[1]) && (calculatedCrc[1] == crcResponse[0]);
        }

        private void ReadResult(IEnumerable<BitArray> readResults)
        {
            foreach (var rawData in readResults)
            {
                if (!ReadResponseHandler.TryExtractData(rawData, out var extractedData))
                {
                    // One invalid frame throws, and any frames after it in the same read are not
                    // handled.
                    throw new ArgumentException("D Coil T data cannot be extracted because it is invalid.");
                }

                // Bits 8 and 9 tag the frame: 1,0 marks a state frame and 0,0 an ID frame. Any
                // other tag is skipped.
                if (extractedData[8] && !extractedData[9])
                {
                    this.DecodeStateSequence(extractedData);
                }
                else if (!extractedData[8] && !extractedData[9])
                {
                    this.DecodeIdSequence(extractedData);
                }
            }
        }

        /// <summary>
        /// State frame layout: bits 10 to 15 hold the RF voltage, 16 to 19 the configuration, 20 to
        /// 23 the state and 24 to 47 the implant id.
        /// </summary>
        private void DecodeStateSequence(BitArray data)
        {
            var rfVoltageBits = new BitArray(8);
            data.Copy(10, rfVoltageBits, 2, 6);
            this.RfVoltage = rfVoltageBits.Reverse().ToBytes(true)[0];

            var configBits = new BitArray(8);
            data.Copy(16, configBits, 4, 4);
            this.Configuration = (DCoilTConfiguration)(byte)(configBits.Reverse().ToBytes(true)[0] >> 4);

            var stateBits = new BitArray(8);
            data.Copy(20, stateBits, 4, 4);
            // No shift is applied here because the DCoilTState values already sit in the upper
            // four bits.
            this.State = (DCoilTState)stateBits.Reverse().ToBytes(true)[0];

            var idBits = new BitArray(24);
            data.Copy(24, idBits, 0, idBits.Length);
            var id = idBits.Reverse().ToBytes(true);
            // The three bytes form a big-endian 24-bit number. For example, 0x01, 0x02 and 0x03
            // give 66051.
            this.DetectedImplantId = (id[0] << 16) + (id[1] << 8) + id[2];
        }

        /// <summary>
        /// ID frames use the same positions: a 6-bit device revision at bits 10 to 15, the protocol
        /// revision at 16 to 23 and a 24-bit serial number at 24 to 47.
        /// </summary>
        private void DecodeIdSequence(BitArray data)
        {
            var deviceRevisionBits = new BitArray(8);
            data.Copy(10, deviceRevisionBits, 2, 6);
            var deviceRevision = deviceRevisionBits.Reverse().ToBytes(true)[0];

            var protocolRevisionBits = new BitArray(8);
            data.Copy(16, protocolRevisionBits, 0, 8);
            var protocolRevision = protocolRevisionBits.Reverse().ToBytes(true)[0];

            var serialNumberBits = new BitArray(24);
            data.Copy(24, serialNumberBits, 0, 24);
            var serialNumberBytes = serialNumberBits.Reverse().ToBytes(true);
            var serialNumber = (serialNumberBytes[0] << 16) + (serialNumberBytes[1] << 8) + serialNumberBytes[2];

            this.Information = new ProcessorCoilInformation(ProcessorCoilType.DCoilT, deviceRevision, serialNumber, protocolRevision, false);
        }
    }
}
