using System;
using System.Collections.Generic;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Common.Contracts.Hash;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands
{
    /// <summary>
    /// Base for every command sent to the module: a two byte header holding the 6 bit identifier
    /// and the 10 bit data length, then the command data, then a two byte CRC, all sent as one I2C
    /// write.
    /// </summary>
    internal abstract class ControlCommand : ITelemetryAndFittingModuleCommand
    {
        // Every control command has to be prefixed with a 6 bit long control command identifier field.
        // Command codes are defined in equations 4-10, 4-11, 4-12 in QS-11-24-T-028 (Functional Specification Ezairo 43xx).
        // The list of all command codes can also be found in the Hardware Requirements 5.0 documents in the
        // Processor/ModuleCommands/[Name of the Command].cs files.
        private readonly byte controlCommandIdentifier;

        // Send control commands to the address 99 which is the Ezairo telemetry and fitting module address.
        protected const int ezairoTelemetryAndFittingModuleAddress = 99;

        protected ControlCommand(byte controlCommandIdentifier)
        {
            this.controlCommandIdentifier = controlCommandIdentifier;
        }

        /// <summary>
        /// Write-only commands ignore the socket's results; subclasses that expect an answer
        /// override this.
        /// </summary>
        public virtual void Execute(II2cSocket i2cSocket, System.Threading.CancellationToken cancellationToken = default)
        {
            IReadOnlyList<I2cCmdBase> i2CCommand = TransformControlCommandToI2C();

            // Sending the control command to the AMS43xx with I2C.
            i2cSocket.Execute(i2CCommand, cancellationToken);
        }

        protected virtual IReadOnlyList<I2cCmdBase> TransformControlCommandToI2C()
        {

            byte[] commandData = GetCommandData(); // important control command specific command data

            // the upper 25 bit has to be 0 which is already the initial value of the byte array
            byte[] commandDataBuffer = new byte[2 + commandData.Length];

            // Header (2) + data + CRC (2); for a 6 byte command this is 10 bytes.
            byte[] i2CCommand = new byte[2 + commandData.Length + 2];

            // The command is defined bitwise with most significant bit (MSB) first in tables 36, 37 in QS-11-24-T-028 (Functional Specification AMS-43xx)
            int header = ((controlCommandIdentifier & 0b11_1111) << 10) + (commandData.Length & 0b11_1111_1111);

            // The header is read from the last two bytes of this array, so they must hold the low
            // 16 bits, high byte first.
            byte[] headerBytes = ByteUtility.UInt32ToBytes((uint)header);

            // copy both bytes from header; 2 bytes are removed from the front
            Buffer.BlockCopy(src: headerBytes, srcOffset: 2, dst: commandDataBuffer, dstOffset: 0, count: 2);

            // if the command has parameters, copy them after the header into the command buffer
            if (commandData.Length > 0)
            {
                Buffer.BlockCopy(src: commandData, srcOffset: 0, dst: commandDataBuffer, dstOffset: 2, count: commandData.Length);
            }

            // the CRC16 is CCITT (0xFFFF) with polynomial 1+x^5+x^12+x^16 (0x1021)
            IHashAlgorithm crc16 = HashFactory.CRC16(0x1021, 0xFFFF, true, true);

            // The CRC covers header and data only and is appended after them; changing what goes
            // into commandDataBuffer changes the checksum the module checks.
            byte[] crc = crc16.Compute(commandDataBuffer);

            // Order matters: header and data first, CRC in the last two bytes.
            Buffer.BlockCopy(src: commandDataBuffer, srcOffset: 0, dst: i2CCommand, dstOffset: 0, count: commandDataBuffer.Length);
            Buffer.BlockCopy(src: crc, srcOffset: 0, dst: i2CCommand, dstOffset: commandDataBuffer.Length, count: 2);

            var i2CWriteCommand = new I2cCmdWrite(ezairoTelemetryAndFittingModuleAddress, i2CCommand, true, default(TimeSpan));

            return new List<I2cCmdBase> { i2CWriteCommand };
        }

        /// <summary>
        /// Only exactly 1 maps to true; callers must shift the masked bit down to bit 0 first, or a
        /// set bit reads as false.
        /// </summary>
        protected bool ToBool(int i) => i == 1 ? true : false;

        public abstract void ThrowIfPreconditionsNotMet(DataProtocol dataProtocol, Mode mode, bool errorFlag);
        protected abstract byte[] GetCommandData();
    }
}
