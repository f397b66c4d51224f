using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Legacy.Core.Hardware.Processors.DspUtilities;

namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2
{
    /// <summary>
    /// Keeps a copy of the last image sent, CRC removed, and pushes only the changed word runs to
    /// the chip, then an init command.
    /// </summary>
    public class DspLiveUpdater
    {
        // consistent with Ezairo 8110 C sources

        private const int ezairoWordSize = 3;
        /// <summary>
        /// Passed to DifferenceTool; short runs of unchanged words inside a change are likely sent
        /// with it rather than splitting it into more transfers.
        /// </summary>
        private const int maximumContiguousUnchangedWords = 4;

        private const int ezairoSlaveI2cAddress = 0x62; //I2C address 98.
        private const ushort crcPolynomial = 0x1021;
        private const ushort crcInitialValue = 0xFFFF;

        /// <summary>
        /// Pacing floor: every send first waits until this long has passed since the last init.
        /// </summary>
        private const int minimumTimeBetweenUpdatesMilliseconds = 200;
        /// <summary>
        /// A change longer than this many bytes is split into several bank commands; 300 is a whole
        /// number of 3-byte words, so pieces after the first start on word boundaries.
        /// </summary>
        private const int maximumLengthOfUpdate = 300;

        private byte[] referenceImage;

        private int lastUpdateTimeMilliseconds = 0;
        private readonly int multiByteBankCommand;
        private readonly int oneByteInitCommand;

        public DspLiveUpdater(byte[] image, int multiByteBankCommand, int oneByteInitCommand)
        {
            // The reference must have the same layout as the images given later, so the CRC is
            // removed here as it is in ProcessUpdate.
            referenceImage = BufferUtils.CopyAndRemoveCrc(image);
            this.multiByteBankCommand = multiByteBankCommand;
            this.oneByteInitCommand = oneByteInitCommand;
        }

        /// <summary>
        /// Force the device to reinitialise.
        /// </summary>
        public void Refresh(II2cSocket socket, bool waitForInitialisation = false)
        {
            // Pacing applies to the full resend too, so a refresh straight after an update still
            // waits.
            WaitForInitialisation();
            TransmitUpdate(0, referenceImage, socket);
            TransmitInit(socket);
            lastUpdateTimeMilliseconds = Environment.TickCount;
            if (waitForInitialisation)
            {
                WaitForInitialisation();
            }
        }

        /// <summary>
        /// Update the Ezairo chip with a new image, transferring only differences from the existing image.
        /// </summary>
        public void ProcessUpdate(byte[] newImage, II2cSocket socket)
        {
            var differenceTool = new DifferenceTool(ezairoWordSize, maximumContiguousUnchangedWords, referenceImage);
            var differences = differenceTool.ComputeDifferences(BufferUtils.CopyAndRemoveCrc(newImage));

            // When nothing changed, nothing is sent and neither the timestamp nor the reference
            // moves.
            if (differences.Count > 0)
            {
                WaitForInitialisation();
                foreach (var difference in differences)
                {
                    TransmitUpdate(difference.Offset, difference.NewValues, socket);
                }

                TransmitInit(socket);
                lastUpdateTimeMilliseconds = Environment.TickCount;
                // The reference is replaced only after every write and the init have returned; if
                // a write throws, the old reference stays and the next call diffs against it
                // again.
                referenceImage = BufferUtils.CopyAndRemoveCrc(newImage);
            }
        }

        private void WaitForInitialisation()
        {
            // TickCount wraps, but the subtraction still gives the right gap as long as the real
            // gap stays below about 24.8 days.
            var timeSinceLastUpdate = Environment.TickCount - lastUpdateTimeMilliseconds;
            if (timeSinceLastUpdate >= 0 && timeSinceLastUpdate < minimumTimeBetweenUpdatesMilliseconds)
            {
                Thread.Sleep(minimumTimeBetweenUpdatesMilliseconds - timeSinceLastUpdate);
            }
        }

        private void TransmitUpdate(int byteOffset, byte[] payload, II2cSocket socket)
        {
            var messages = BufferUtils.SplitArray(payload, maximumLengthOfUpdate);
            var currentByteOffset = byteOffset;
            foreach (var message in messages)
            {
                MultiByteCommand(multiByteBankCommand, currentByteOffset, message, socket);
                // Offsets are counted in bytes here; MultiByteCommand turns them into word
                // offsets.
                currentByteOffset += message.Length;
            }
        }

        private void TransmitInit(II2cSocket socket)
        {
            OneByteCommand(oneByteInitCommand, socket);
        }

        private void OneByteCommand(int commandID, II2cSocket socket)
        {
            // The top bit is set on single-byte commands, so command 0x01 goes out as 0x81.
            var singleByteCommand = new byte[] { (byte)(commandID | 0x80) };
            var telegram = BufferUtils.AppendCrc(singleByteCommand, crcInitialValue, crcPolynomial);
            ExecuteI2cWrite(telegram, socket);
        }

        private void MultiByteCommand(int commandId, int byteOffset, byte[] payload, II2cSocket socket)
        {
            //        Send telegram (Command Telegram -> 5 "0000" "YY" "XXXX" "LLLL" CRC16): 6 bytes length - "0000" is an index (not used in Ezairo implementation)
            //                                                                               "YY" is a significant command
            //                                                                               "XXXX" is a data offset
            //                                                                               "LLLL" is a data length
            //                                                                               CRC16 is a cyclic redundancy check with the following characteristic - polynomial 0x1021, initial value 0xFFFF
            //        Send telegram (Data Telegram -> "data1" "data2" "data3" ... "dataN" CRC16): "data1", "data2", "data3" ... "dataN" is an array of data
            //                                                                                    CRC16 is a cyclic redundancy check with the following characteristic - polynomial 0x1021, initial value 0xFFFF

            var wordOffset = byteOffset / ezairoWordSize;
            // Little-endian fields: a byte offset of 0x30 becomes word offset 0x10, sent as 0x10
            // 0x00. The length field counts bytes, not words.
            var commandTelegram = new byte[6];
            commandTelegram[0] = 5;
            commandTelegram[1] = (byte)commandId;
            commandTelegram[2] = (byte)(wordOffset & 0x00FF);
            commandTelegram[3] = (byte)((wordOffset >> 8) & 0x00FF);
            commandTelegram[4] = (byte)(payload.Length & 0x00FF);
            commandTelegram[5] = (byte)((payload.Length >> 8) & 0x00FF);

            // send command telegram with crc
            var telegram1 = BufferUtils.AppendCrc(commandTelegram, crcInitialValue, crcPolynomial);
            ExecuteI2cWrite(telegram1, socket);

            //send data telegram with crc.
            BufferUtils.ReverseWords(payload, ezairoWordSize);
            var telegram2 = BufferUtils.AppendCrc(payload, crcInitialValue, crcPolynomial);
            ExecuteI2cWrite(telegram2, socket);
        }

        private void ExecuteI2cWrite(byte[] data, II2cSocket socket)
        {
            // Each telegram is one write transaction; the 20 ms argument gives the chip time to
            // handle it.
            var commands = new List<I2cCmdBase>() { new I2cCmdWrite(ezairoSlaveI2cAddress, data, true, TimeSpan.FromMilliseconds(20)) };
            ExecuteI2cCommands(commands, socket);
        }

        private void ExecuteI2cCommands(IReadOnlyList<I2cCmdBase> commands, II2cSocket socket)
        {
            socket.Execute(commands, CancellationToken.None);
        }
    }
}
