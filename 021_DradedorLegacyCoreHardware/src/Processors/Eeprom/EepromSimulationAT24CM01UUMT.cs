using System;
using System.Collections.Generic;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;

namespace Dradedor.Legacy.Core.Hardware.Processors.Eeprom
{
    /// <summary>
    /// Simulation for an AT24CM01 EEPROM device.
    /// </summary>
    public class EepromSimulationAT24CM01UUMT : II2cDeviceSimulation
    {
        /// <summary>
        /// Each write starts with two address bytes, high then low.
        /// </summary>
        private const int WriteHeaderByteCount = 2;

        /// <summary>
        /// Null until a write sets it. Each read consumes it, so the next read needs another write
        /// first.
        /// </summary>
        private int? eepromAddress;
        private readonly byte[] eeprom;
        private readonly HashSet<int> deviceAddresses;

        /// <summary>
        /// Creates a new instance of the <see cref="EepromSimulationAT24CM01UUMT"/> class.
        /// </summary>
        /// <param name="eeprom">Buffer containing EEPROM data.</param>
        public EepromSimulationAT24CM01UUMT(byte[] eeprom)
        {
            if (eeprom == null)
            {
                throw new ArgumentNullException(nameof(eeprom));
            }

            EepromDescriptionAT24CM01UUMT description = new EepromDescriptionAT24CM01UUMT();
            if (eeprom.Length != description.MemorySize)
            {
                throw new ArgumentException("Invalid EEPROM size.", nameof(eeprom));
            }

            this.deviceAddresses = new HashSet<int>(description.DeviceAddresses);
            // Kept by reference, so simulated writes change the caller's array.
            this.eeprom = eeprom;
        }

        /// <summary>
        /// Can the given command be executed in this simulation context?
        /// </summary>
        /// <param name="command">Command to check.</param>
        /// <returns><c>True</c> if the command is supported by the simulation.</returns>
        public bool CanExecuteCommand(I2cCmdBase command)
        {
            if (command is I2cCmdRead || command is I2cCmdWrite)
            {
                return this.deviceAddresses.Contains(command.DeviceAddress);
            }

            return false;
        }

        /// <summary>
        /// Execute an I2C command.
        /// </summary>
        /// <param name="command">Command to execute.</param>
        /// <returns>Result of the command execution.</returns>
        public I2cCmdResult ExecuteCommand(I2cCmdBase command)
        {
            // validate the command
            if (!this.deviceAddresses.Contains(command.DeviceAddress))
            {
                throw new ArgumentException("Invalid device address.", nameof(command));
            }

            if (command is I2cCmdRead read)
            {
                return this.ExecuteReadCommand(read);
            }
            else if (command is I2cCmdWrite write)
            {
                return this.ExecuteWriteCommand(write);
            }
            else
            {
                throw new ArgumentException("Unsupported command.", nameof(command));
            }
        }

        /// <summary>
        /// Called when an EEPROM read operation is starting.
        /// </summary>
        /// <param name="address">Start address.</param>
        /// <param name="count">Byte-count.</param>
        protected virtual void ExecutingReadEeprom(int address, int count)
        {
        }

        /// <summary>
        /// Called when an EEPROM read operation has finished.
        /// </summary>
        /// <param name="address">Start address.</param>
        /// <param name="count">Byte-count.</param>
        protected virtual void ExecutedReadEeprom(int address, int count)
        {
        }

        /// <summary>
        /// Called when an EEPROM write operation is starting.
        /// </summary>
        /// <param name="address">Start address.</param>
        /// <param name="count">Byte-count.</param>
        protected virtual void ExecutingWriteEeprom(int address, int count)
        {
        }

        /// <summary>
        /// Called when an EEPROM write operation has finished.
        /// </summary>
        /// <param name="address">Start address.</param>
        /// <param name="count">Byte-count.</param>
        protected virtual void ExecutedWriteEeprom(int address, int count)
        {
        }

        /// <summary>
        /// Execute an I2C read command.
        /// </summary>
        /// <param name="command">Command to execute.</param>
        /// <returns>Result of the read.</returns>
        private I2cCmdResult ExecuteReadCommand(I2cCmdRead command)
        {
            // A read is valid only right after a write that set the address.
            if (!this.eepromAddress.HasValue)
            {
                throw new InvalidOperationException("EEPROM address not specified.");
            }

            int startAddress = this.eepromAddress.Value;
            if (startAddress + command.ByteCount > this.eeprom.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(command), "Invalid EEPROM read length.");
            }

            int count = command.ByteCount;
            byte[] result = new byte[count];
            // The hooks run around the copy with the same address and count.
            this.ExecutingReadEeprom(startAddress, count);
            Array.Copy(this.eeprom, startAddress, result, 0, count);
            this.ExecutedReadEeprom(startAddress, count);

            // reset the address, succeeding reads need a new one
            this.eepromAddress = null;

            // return data
            return new I2cCmdResult(result);
        }

        /// <summary>
        /// Execute an I2C write command.
        /// </summary>
        /// <param name="command">Command to execute.</param>
        /// <returns>Result of the write.</returns>
        private I2cCmdResult ExecuteWriteCommand(I2cCmdWrite command)
        {
            // The low two bits of the device address select a 64 KiB bank. Example: bank 1 with
            // Data {0x12, 0x34} gives address 0x11234. Data needs at least two bytes, or indexing
            // throws.
            int deviceAddressOffset = (command.DeviceAddress & 0x03);
            int eepromAddr = ((((int)command.Data[0]) << 8) | ((int)command.Data[1])) + (deviceAddressOffset * 0x10000);

            if (eepromAddr < 0 || !(eepromAddr < this.eeprom.Length))
            {
                throw new ArgumentOutOfRangeException(nameof(command), "Invalid EEPROM address.");
            }

            // The end check excludes the two address bytes from the data length.
            if (eepromAddr + command.Data.Length - WriteHeaderByteCount > this.eeprom.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(command), "Invalid EEPROM write length.");
            }

            // always: begin a potential arbitrary read
            this.eepromAddress = eepromAddr;
            // A write holding only the two address bytes stores nothing. It just sets the address
            // for a following read.
            int dataLength = command.Data.Length - WriteHeaderByteCount;
            if (dataLength > 0)
            {
                // if there is data, it's a random write
                this.ExecutingWriteEeprom(eepromAddr, dataLength);
                Array.Copy(command.Data, WriteHeaderByteCount, this.eeprom, eepromAddr, dataLength);
                this.ExecutedWriteEeprom(eepromAddr, dataLength);
            }

            // return an empty result
            return new I2cCmdResult();
        }
    }
}
