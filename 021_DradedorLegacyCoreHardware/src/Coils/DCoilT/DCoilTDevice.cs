/*
 * Drives a D Coil T through an ICoilSocket and decodes its 64-bit frames into Information,
 * RfVoltage, Configuration, State and DetectedImplantId. Every read hands the raw frames to
 * ReadResponseHandler and then picks a decoder from bits 8 and 9 of each frame. WriteFirmwareImage
 * sends the image in 1024-byte blocks and collects one acknowledgement per block. When the socket
 * flushes, it checks those acks together with a CRC-16. UpdateDeviceRevision builds a six-byte
 * descriptor ending in a CRC-8, sends it, and reads the frames again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Hardware.Contracts.Coils;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity;
using Dradedor.Legacy.Core.Utility.Common;

namespace Dradedor.Legacy.Core.Hardware.Coils.DCoilT
{
    /// <summary>
    ///     Represents a D Coil T device.
    /// </summary>
    internal class DCoilTDevice : IProcessorCoil
    {
        #region Fields

        private readonly ICoilSocket coilSocket;

        #endregion

        #region Constructors and Destructors

        public DCoilTDevice(ICoilSocket coilSocket)
        {
            this.coilSocket = coilSocket;
            // If the socket calls the read callback synchronously, as the simulation does, a frame
            // that cannot be extracted makes this constructor throw ArgumentException.
            ReadDeviceRevision();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set only by DecodeIdSequence, so it keeps its default until an ID frame is read;
        /// UpdateDeviceRevision takes the serial number from it.
        /// </summary>
        public ProcessorCoilInformation Information { get; private set; }
        public int DetectedImplantId { get; private set; }
        public DCoilTState State { get; private set; }
        public DCoilTConfiguration Configuration { get; private set; }
        public int RfVoltage { get; private set; }

        #endregion

        #region Public Methods and Operators

        /// <inheritdoc />
        public void WriteFirmwareImage(int targetDeviceRevision, byte[] firmware)
        {
            var numberOfBlocksLoaded = 0;
            var responses = new List<byte[]>();

            // Send command sequence to firmware
            coilSocket.SendCommand(0x80);

            // OUTPUT FIRMWARE:
            for (var offset = 0; offset < firmware.Length; offset += 1024)
            {
                // Each chunk is a full 1024 bytes unless fewer remain: a 2500-byte image gives
                // 1024, 1024 and 452, so three blocks are counted.
                var chunk = new byte[offset <= firmware.Length - 1024
                    ? 1024
                    : firmware.Length - offset];
                Array.Copy(firmware, offset, chunk, 0, chunk.Length);

                // Acks are only gathered here; WasFirmwareSuccessful later requires exactly one
                // ack per block.
                coilSocket.Write(chunk, ack => { responses.Add(ack); });

                numberOfBlocksLoaded++;
            }

            // The socket decides what a false result means; the simulation throws
            // InvalidOperationException.
            coilSocket.Flush(crcResponse => WasFirmwareSuccessful(crcResponse, firmware, numberOfBlocksLoaded,
                responses));
        }

        /// <inheritdoc />
        public void UpdateDeviceRevision(int targetDeviceRevision)
        {
            // BitConverter uses the platform byte order, which is little-endian on common
            // hardware, so indexes 0 to 2 hold the low three serial bytes, least significant
            // first.
            var serialBytes = BitConverter.GetBytes(Information.SerialNumber);
            // The cast keeps only the low eight bits of the revision, so values above 255 wrap.
            var idDescriptor = new byte[]
            {
                0b11010100,
                (byte) targetDeviceRevision,
                serialBytes[0],
                serialBytes[1],
                serialBytes[2],
                0
            };
            // The CRC-8 is computed over bit-reversed copies of the first five bytes, and the
            // sixth slot gets the bit-reversed CRC; DCoilTSocketSimulation.SendCommand checks the
            // same rule.
            var payload = idDescriptor.Take(5).ToArray();
            for (var i = 0; i < payload.Length; i++)
                payload[i] = ReverseBits(payload[i]);
            var crc = new Crc8().ComputeHash(payload)[0];
            idDescriptor[5] = ReverseBits(crc);
            // Sent with immediately set to true; the read that follows refreshes Information from
            // whatever the coil now reports.
            coilSocket.SendCommand(0x20, idDescriptor, true);
            ReadDeviceRevision();
        }

        #endregion

        #region Methods

        private void ReadDeviceRevision()
        {
            coilSocket.StartRead();
            coilSocket.Read(ReadResult);
        }

        private byte ReverseBits(byte data)
        {
            return new BitArray(new[] {data}).Reverse().ToBytes(false)[0];
        }

        private bool WasFirmwareSuccessful(byte[] crcResponse, byte[] firmware, int blocksLoaded,
            List<byte[]> blockResponses)
        {
            // Fails on an empty image, and whenever the number of acks differs from the number of
            // blocks sent.
            if (blocksLoaded == 0 || blocksLoaded != blockResponses.Count)
            {
                return false;
            }

            // Blocks loaded successfully if all we got back was Acknowledge (ASCII 6 = 0x6) on each block
            foreach (var response in blockResponses)
            {
                if (response.Length != 1 || response[0] != 0x6)
                {
                    return false;
                }
            }

            var crcCalculator = new Crc16Ccitt(0x1021, 0, false, true);
            // The simulation's Flush reverses its CRC bytes, which these crossed comparisons undo:
            // CRC bytes AB CD arrive as CD AB and both checks hold.
            var result = crcCalculator.ComputeHash(firmware, 0, firmware.Length);

            // Check if 2 bytes (Hi byte and Lo byte) of checksum of original firmware and
            // checksum received from the coil match
            return result[0] == crcResponse[1] && result[1] == crcResponse[0];
        }

        private void ReadResult(IEnumerable<BitArray> readResults)
        {
            foreach (var rawData in readResults)
            {
                // One bad frame aborts the whole batch, and any frames after it are not decoded.
                if (!ReadResponseHandler.TryExtractData(rawData, out var data))
                    throw new ArgumentException("D Coil T data cannot be extracted because it is invalid.");

                // Bits 8 and 9 read 1,0 for a state frame and 0,0 for an ID frame; any other
                // combination is skipped.
                if (data[8] && !data[9])
                    DecodeStateSequence(data);
                else if (!data[8] && !data[9])
                    DecodeIdSequence(data);
            }
        }

        private void DecodeStateSequence(BitArray data)
        {
            var rfVoltage = new BitArray(8);
            // The six-bit field from bit 10 is copied into an eight-bit array, leaving the other
            // two bits false.
            data.Copy(10, rfVoltage, 2, 6);
            RfVoltage = rfVoltage.Reverse().ToBytes(true)[0];

            var devConfig = new BitArray(8);
            data.Copy(16, devConfig, 4, 4);
            // Shifting right by four leaves 0 to 15, so only PowerOff, LinkLed, LinkCheck and Tele
            // can appear in Configuration.
            Configuration = (DCoilTConfiguration) (devConfig.Reverse().ToBytes(true)[0] >> 4);

            var devState = new BitArray(8);
            data.Copy(20, devState, 4, 4);
            // There is no shift here, unlike Configuration; every DCoilTState value lies in the
            // upper four bits.
            State = (DCoilTState) (devState.Reverse().ToBytes(true)[0]);

            var data3Bytes = new BitArray(24);
            data.Copy(24, data3Bytes, 0, data3Bytes.Length);
            var detectedImplantId = data3Bytes.Reverse().ToBytes(true);

            // The three bytes combine most significant first: 0x01, 0x02, 0x03 gives 0x010203,
            // which is 66051.
            DetectedImplantId = (detectedImplantId[0] << (2 * 8)) + (detectedImplantId[1] << 8) + detectedImplantId[2];
        }

        private void DecodeIdSequence(BitArray data)
        {
            var rfVoltage = new BitArray(8);
            data.Copy(10, rfVoltage, 2, 6);
            // An ID frame carries in bits 10 to 15 the same field that a state frame reports as
            // RfVoltage; here it is kept as the RF threshold.
            var rfThreshold = rfVoltage.Reverse().ToBytes(true)[0];

            var revisionArray = new BitArray(8);
            data.Copy(16, revisionArray, 0, 8);
            var revision = revisionArray.Reverse().ToBytes(true)[0];

            var data3Bytes = new BitArray(24);
            data.Copy(24, data3Bytes, 0, 24);
            var serialNumber = data3Bytes.Reverse().ToBytes(true);

            // Same three-byte, most-significant-first combination as DetectedImplantId; bits 16 to
            // 23 hold a whole revision byte here.
            var serial = (serialNumber[0] << (2 * 8)) + (serialNumber[1] << 8) + serialNumber[2];

            Information = new ProcessorCoilInformation(CoilType.DCoilT, rfThreshold, serial, revision, false);
        }

        #endregion
    }
}
