/*
 * Pushes changed parts of a DSP parameter image to the device at I2C address 0x62 while the device
 * is running. It keeps a reference copy of the last image sent, without its trailing two CRC
 * bytes. ProcessUpdate computes the differing regions between that copy and a new image. When
 * there are any, it waits until at least 200 ms have passed since the previous update, then sends
 * each region as bank commands. It finishes with a one-byte init command, restarts the timer and
 * adopts the new image as the reference.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Common.Contracts.Hash;

namespace Dradedor.Core.Hardware.Processors.FrontEnd
{
    internal class Ezairo6200LiveUpdater
    {
        private const int ezairoWordSize = 3;
        private const int maximumContiguousUnchangedWords = 4;
        private const int ezairoSlaveI2cAddress = 0x62;
        private const long minimumTimeBetweenUpdatesMilliseconds = 200; // 200 ms due to EZAIRO slave's dead time preventing overlapping updates.
        /// <summary>
        /// Payload segments are at most 300 bytes, that is 100 three-byte words.
        /// </summary>
        private const int maximumLengthOfUpdate = 300;

        private readonly int multiByteBankCommand;
        private readonly int oneByteInitCommand;
        private readonly II2cSocket i2cSocket;
        /// <summary>
        /// Every frame sent to the device, headers and payloads alike, ends with two bytes of this
        /// CRC.
        /// </summary>
        private readonly IHashAlgorithm crc16 = HashFactory.CRC16(0x1021, 0xFFFF, true, true);

        private readonly Stopwatch stopWatch;
        /// <summary>
        /// Replaced only after all writes and the init command have returned, so if a transmission
        /// throws, the next call computes differences against the old image again and resends them.
        /// </summary>
        private byte[] referenceImage;

        public Ezairo6200LiveUpdater(II2cSocket i2cSocket, byte[] image, int multiByteBankCommand, int oneByteInitCommand)
        {
            referenceImage = CopyAndRemoveCrc(image);
            this.multiByteBankCommand = multiByteBankCommand;
            this.oneByteInitCommand = oneByteInitCommand;
            this.i2cSocket = i2cSocket;
            // Started in the constructor, so the first update made within 200 ms of construction
            // also waits.
            stopWatch = Stopwatch.StartNew();
        }

        public void ProcessUpdate(byte[] newImage)
        {
            var differences = ByteUtility.ComputeDifferences(referenceImage, CopyAndRemoveCrc(newImage), ezairoWordSize, maximumContiguousUnchangedWords);
            if (differences.Count > 0)
            {
                WaitForInitialisation();
                foreach (var diff in differences)
                {
                    int byteOffset = diff.Item1;
                    byte[] payload = diff.Item2;
                    TransmitUpdate(byteOffset, payload);
                }

                TransmitInit();
                stopWatch.Restart();
                referenceImage = CopyAndRemoveCrc(newImage);
            }
        }

        private void WaitForInitialisation()
        {
            long ellapsedTimeMillisec = stopWatch.ElapsedMilliseconds;
            if (ellapsedTimeMillisec < minimumTimeBetweenUpdatesMilliseconds)
            {
                // Used as a timed sleep, since the event is never set; for example, 50 ms elapsed
                // gives a 150 ms wait. The wait does not observe cancellation.
                new ManualResetEvent(false).WaitOne((int)(minimumTimeBetweenUpdatesMilliseconds - ellapsedTimeMillisec));
            }
        }

        private void TransmitUpdate(int byteOffset, byte[] payload)
        {
            var segments = ByteUtility.SplitMultiple(payload, maximumLengthOfUpdate);
            foreach (var segment in segments)
            {
                MultiByteCommand(multiByteBankCommand, byteOffset, segment);
                // Advances the offset so the next segment's header points after this one; a
                // 450-byte payload at byte offset 30 is sent as 300 bytes at word 10 and 150 bytes
                // at word 110.
                byteOffset += segment.Length;
            }
        }

        private void TransmitInit()
        {
            OneByteCommand(oneByteInitCommand);
        }

        private void OneByteCommand(int commandID)
        {
            // Sets the top bit of the command id, so init command 1 is sent as 0x81 and command 0
            // as 0x80.
            var image = new[] { (byte)(commandID | 0x80) };
            var imageWithCRC = AppendCrc(image);
            ExecuteI2cWrite(imageWithCRC);
        }

        private void MultiByteCommand(int commandId, int byteOffset, byte[] payload)
        {
            // The header carries the offset in words but the length in bytes, both low byte first;
            // byte offset 300 becomes word offset 100, which is sent as 0x64, 0x00.
            int wordOffset = byteOffset / ezairoWordSize;
            var multiCommandHeader = new byte[]
            {
                0x05,
                (byte)commandId,
                (byte)(wordOffset & 0xFF), (byte)((wordOffset >> 8) & 0xFF), // Wordoffset LSB and MSB
                (byte)(payload.Length & 0xFF), (byte)((payload.Length >> 8) & 0xFF) // Payload length LSB and MSB
            };
            var multiCommandHeaderWithCRC = AppendCrc(multiCommandHeader);
            ExecuteI2cWrite(multiCommandHeaderWithCRC);

            // Reorders the bytes of every three-byte word before the CRC is computed, so the CRC
            // covers the reordered payload.
            ByteUtility.ReverseWords(payload, ezairoWordSize);
            var imageWithCRC = AppendCrc(payload);
            ExecuteI2cWrite(imageWithCRC);
        }

        private void ExecuteI2cWrite(byte[] data)
        {
            i2cSocket.Execute(new List<I2cCmdBase> { new I2cCmdWrite(ezairoSlaveI2cAddress, data, true, TimeSpan.FromMilliseconds(20.0)) }, CancellationToken.None);
        }

        private byte[] AppendCrc(byte[] image)
        {
            var crc = crc16.Compute(image);
            // The two CRC bytes are appended in the reverse of the order Compute returns them.
            return ByteUtility.Concat(image, new byte[] { crc[1], crc[0] });
        }

        private byte[] CopyAndRemoveCrc(byte[] image)
        {
            // Strips the last two bytes, the CRC, from the image; an image shorter than two bytes
            // gives a negative slice length.
            return ByteUtility.CreateSlice(image, 0, image.Length - 2);
        }
    }
}
