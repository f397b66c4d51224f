/*
 * Reads battery charge and health from the device at I2C address 0x65 while constructing. Each
 * value comes from one write-then-read exchange checked with a Crc16Ccitt, and health above 50 is
 * rated Good, otherwise Bad. The bus I/O runs synchronously, and InvalidOperationException is
 * thrown when a reply is missing or fails its CRC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Legacy.Core.Utility.Common;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Processors.Status
{
    public class BatteryInformation
    {
        public BatteryInformation(II2cSocket socket)
        {
            // Charge is read first; if it throws, the health command is never sent.
            ChargeState = ReadFromExternalInterface(socket, 0x12);
            HealthState = ReadFromExternalInterface(socket, 0x13);
            // A health value of 51 gives Good, while 50 gives Bad.
            HealthIndication = HealthState > 50 ? BatteryHealthIndication.Good : BatteryHealthIndication.Bad;
        }

        public int ChargeState { get;  }
        public int HealthState { get; }

        public BatteryHealthIndication HealthIndication { get; }
        private byte ReadFromExternalInterface(II2cSocket socket, byte commandId)
        {
            /*Read register function:
            Write [address][ComandID] + 2 byte checksum 
            wait at least x time
            Read [address] + 4 bytes
            return value
            */
            //Write:
            byte[] commandIdBuffer = {commandId};
            var crc = new Crc16Ccitt(4129u, ushort.MaxValue, true, true);
            crc.ComputeHash(commandIdBuffer);

            // The write sends the command byte followed by the CRC bytes in Hash order, [0] then
            // [1].
            var commands = new List<I2cCmdBase>
            {
                new I2cCmdWrite(0x65, new[] { commandIdBuffer[0], crc.Hash[0], crc.Hash[1] })
            };
            
            // Requests 4 bytes, with a 20 ms sleep attached to the read command.
            commands.Add(new I2cCmdRead(0x65, 4, sleepDuration: TimeSpan.FromMilliseconds(20)));

            var readResult = socket.Execute(commands, CancellationToken.None);
            if (readResult.Count == 0)
            {
                throw new InvalidOperationException("I2C command returned no data for battery charge.");
            }

            // Only the last result, the reply to the read, is inspected.
            var readValue = readResult[(readResult.Count) - 1].Data;
            if (readValue.HasValue)
            {
                crc.ComputeHash(readValue.Value);
                var crcValue = crc.ToNumber();
                // The same CRC object is reused over the whole 4-byte reply, and the reply is
                // accepted only when the result is 0.
                if (crcValue == 0)
                {
                    // Only byte 1 of the reply is returned; the other three bytes are not used.
                    return readValue.Value[1];
                }
                else
                {
                    throw new InvalidOperationException("I2C command returned invalid data (wrong CRC) for battery charge.");
                }

            }
            else
            {
                throw new InvalidOperationException("I2C command returned no data for battery charge.");
            }
        }
    }
}
