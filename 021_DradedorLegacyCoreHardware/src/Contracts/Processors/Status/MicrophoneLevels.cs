/*
 * Reads front and back microphone levels from the device at I2C address 0x62 while constructing.
 * One write sends a command byte plus CRC, then a 26-byte read is checked by computing the CRC
 * over its first 24 bytes and comparing it with bytes 24 and 25. The checked reply is cut into
 * 6-byte words, and the words at offsets 6 and 12 are decoded as signed fixed-point numbers.
 * Missing data or a checksum mismatch throws InvalidOperationException.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Legacy.Core.Utility.Common;
using Dradedor.Legacy.Core.Utility.Common.Crypto;
using Dradedor.Legacy.SignalProcessing.Asp2.FixedPointArithmetic;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Processors.Status
{
    public class MicrophoneLevels
    {
        /// <summary>
        /// Each level is one 6-byte word, which matches the 48-bit width given to the number
        /// format.
        /// </summary>
        private const int bytesPerWord = 6;
        private const int payloadLength = 24;

        public MicrophoneLevels(II2cSocket socket)
        {
            var data = ReadFromDspSlaveInterface(socket);
            var numberFormat = new SignedFixedPointNumberFormat(48, 1);
            var numberBytes = new byte[bytesPerWord];
            // Bytes 6 to 11 give FrontValue and bytes 12 to 17 give BackValue; bytes 0 to 5 and 18
            // to 23 are covered by the checksum but not decoded.
            Buffer.BlockCopy(data, bytesPerWord, numberBytes, 0, bytesPerWord);
            FrontValue = numberFormat.GetFromBytes(numberBytes, false, false);
            Buffer.BlockCopy(data, bytesPerWord * 2, numberBytes, 0, bytesPerWord);
            BackValue = numberFormat.GetFromBytes(numberBytes, false, false);
        }

        public double FrontValue { get; }
        public double BackValue { get; }

        private byte[] ReadFromDspSlaveInterface(II2cSocket socket)
        {

            //Write:
            byte[] commandIdBuffer = { 0xDC };
            var crc = new Crc16Ccitt(4129u, ushort.MaxValue, true, true);
            crc.ComputeHash(commandIdBuffer);

            // The command's CRC bytes are sent Hash[1] first, then Hash[0].
            var commands = new List<I2cCmdBase>
            {
                new I2cCmdWrite(0x62, new[] { commandIdBuffer[0],  crc.Hash[1], crc.Hash[0] }) 
            };

            commands.Add(new I2cCmdRead(0x62, 26, sleepDuration: TimeSpan.FromMilliseconds(20)));

            var readResult = socket.Execute(commands, CancellationToken.None);
            if (readResult.Count == 0)
            {
                throw new InvalidOperationException("Microphone level reading failed: Command returned no data.");
            }

            var readValue = readResult[(readResult.Count) - 1].Data;
            if (readValue.HasValue)
            {
                //Extract the checksum:
                byte[] checkSumBytes = crc.ComputeHash(readValue.Value, 0, payloadLength);
                // The reply's checksum is stored with byte 24 matching computed byte 1 and byte 25
                // matching computed byte 0.
                if (checkSumBytes[0] == readValue.Value[25] && checkSumBytes[1] == readValue.Value[payloadLength])
                {
                    return readValue.Value;
                }
                else
                {
                    throw new InvalidOperationException("Microphone level reading failed: Invalid checksum for data.");
                }
            }
            else
            {
                throw new InvalidOperationException("Microphone level reading failed: Command returned no data.");
            }
        }
    }
}
