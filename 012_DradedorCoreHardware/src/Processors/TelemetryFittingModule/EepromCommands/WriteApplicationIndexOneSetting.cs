/*
 * Writes a fixed eight-byte block to the I2C device at address 0x51 and then reads six bytes back
 * from the same address. The write command is built once in the constructor and reused on every
 * Execute. The read command is built anew on each call with a 10 ms TimeSpan argument. The two go
 * through the socket as separate Execute calls, with the write always first.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.EepromCommands
{
    internal class WriteApplicationIndexOneSetting : ITelemetryAndFittingModuleCommand
    {

        private const int eepromAddress = 0x51;

        private readonly I2cCmdWrite command;

        private readonly byte[] commandData = new byte[]
        {
            0xFF, 0xFA, 0x00, 0x00, 0x00, 0x01, 0x94, 0xE1
        };

        public WriteApplicationIndexOneSetting()
        {
            command = new I2cCmdWrite(eepromAddress, commandData, true, default(TimeSpan));
        }


        public void Execute(II2cSocket i2cSocket, CancellationToken cancellationToken = default(CancellationToken))
        {
            i2cSocket.Execute(new[] { command }, cancellationToken);

            // Read data
            List<I2cCmdBase> cmdList = new List<I2cCmdBase>()
            {
                new I2cCmdRead(eepromAddress, 6, true, TimeSpan.FromMilliseconds(10))
            };

            i2cSocket.Execute(cmdList, cancellationToken);
        }

        /// <summary>
        /// No precondition is checked, so any protocol, mode or error flag is accepted.
        /// </summary>
        public void ThrowIfPreconditionsNotMet(DataProtocol dataProtocol, Mode mode, bool errorFlag)
        {

        }
    }
}
