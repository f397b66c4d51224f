/*
 * Reads one level sample from the DSP at I2C address 98, the same device as 0x62. It sends one
 * command byte with its CRC and reads 26 bytes back, made of 24 payload bytes followed by two CRC
 * bytes. The response is used only if the CRC matches. The second and third six-byte words are
 * decoded as 48-bit signed fixed-point front and back values. Each construction performs one bus
 * transaction and throws InvalidOperationException on a missing or corrupt response.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Common.Contracts.Hash;
using Dradedor.Core.Utility.Common.FixedPointArithmetic;

namespace Dradedor.Core.Hardware.Processors.SystemChecks
{
    internal class MicrophoneLevels
    {
        private const int bytesPerWord = 6;
        private const int payloadLength = 24;

        public MicrophoneLevels(II2cSocket socket, CancellationToken cancellationToken)
        {
            var data = ReadFromDspSlaveInterface(socket, cancellationToken);

            var format = new SignedFixedPointNumberFormat(48, 1);
            var keepMemory = new byte[bytesPerWord];

            // Bytes 6 to 11 hold the front value and bytes 12 to 17 the back value.
            Buffer.BlockCopy(data, bytesPerWord, keepMemory, 0, bytesPerWord);
            FrontValue = format.GetFromBytes(keepMemory, false, false);

            Buffer.BlockCopy(data, bytesPerWord * 2, keepMemory, 0, bytesPerWord);
            BackValue = format.GetFromBytes(keepMemory, false, false);
        }

        public double FrontValue { get; }
        public double BackValue { get; }

        private byte[] ReadFromDspSlaveInterface(II2cSocket socket, CancellationToken cancellationToken)
        {
            // 0xDC: Eval tailoring engine mem dump extended by raw ASRs
            var payloadData = new byte[] {0xDC};
            var crc16 = HashFactory.CRC16(0x1021, 0xFFFF, true, true);
            var checkSum = crc16.Compute(payloadData);

            var cmd = new List<I2cCmdBase>
            {
                new I2cCmdWrite(98, new[] {payloadData[0], checkSum[1], checkSum[0]}, true,
                    TimeSpan.Zero),
                new I2cCmdRead(98, payloadLength + 2, true,
                    TimeSpan.FromMilliseconds(20.0))
            };

            var results = socket.Execute(cmd, cancellationToken);

            if (results.Count == 0)
            {
                throw new InvalidOperationException("Microphone level reading failed: Command returned no data.");
            }

            var result = results[results.Count - 1].Data;

            if (!result.HasValue)
            {
                throw new InvalidOperationException("Microphone level reading failed: Command returned no data.");
            }

            // The CRC covers only the first 24 bytes; its first computed byte must equal byte 25
            // and its second byte 24.
            checkSum = crc16.Compute(result.Value, 0, payloadLength);
            if (checkSum[0] == result.Value[payloadLength + 1] && checkSum[1] == result.Value[payloadLength])
            {
                return result.Value;
            }

            throw new InvalidOperationException("Microphone level reading failed: Invalid checksum for data.");
        }
    }
}
