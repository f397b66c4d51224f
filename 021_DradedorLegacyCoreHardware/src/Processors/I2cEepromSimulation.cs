/*
 * Simulates an EEPROM on an I2C bus by serving read and write commands from an in-memory byte
 * array. A write command's first two data bytes, plus the low two bits of its device address, set
 * the current memory address, and any further data bytes are stored there. A following read copies
 * from that address and then resets it to -1, so each read needs an address-setting write before
 * it, matching the two-command sequence that Eeprom.ReadChunk sends. Virtual hooks around each
 * copy let subclasses observe accesses.
 */
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;
using System;
using System.Collections.Generic;

namespace Dradedor.Legacy.Core.Hardware.Processors
{
    public class I2cEepromSimulation : II2cDeviceSimulation
    {
        private readonly HashSet<int> deviceAddresses;
        private readonly byte[] eeprom;

        /// <summary>
        /// -1 means no address is set. A read in that state makes Array.Copy throw.
        /// </summary>
        private int eepromAddress = -1;

        public I2cEepromSimulation(int[] deviceAddresses, byte[] eeprom)
        {
            // The array is kept by reference, so writes show up in the caller's array.
            this.deviceAddresses = new HashSet<int>(deviceAddresses);
            this.eeprom = eeprom;
        }

        public bool CanExecuteCommand(I2cCmdBase command) => 
            command switch
            {
                I2cCmdRead _ => this.deviceAddresses.Contains(command.DeviceAddress),
                I2cCmdWrite _ => this.deviceAddresses.Contains(command.DeviceAddress),
                _ => false
            };

        public I2cCmdResult ExecuteCommand(I2cCmdBase command)
        {
            if (!deviceAddresses.Contains(command.DeviceAddress))
            {
                throw new ArgumentException("Invalid device address.");
            }

            return command switch
            {
                I2cCmdRead _read => ExecuteReadCommand(_read),
                I2cCmdWrite _write => ExecuteWriteCommand(_write),
                _ => throw new ArgumentException("Unsupported command."),
            };
        }

        protected virtual void ExecutingReadEeprom(int address, int count) { }

        protected virtual void ExecutedReadEeprom(int address, int count) { }

        protected virtual void ExecutingWriteEeprom(int address, int count) { }

        protected virtual void ExecutedWriteEeprom(int address, int count) { }


        private I2cCmdResult ExecuteReadCommand(I2cCmdRead command)
        {
            var byteCount = command.ByteCount;
            var buffer = new byte[byteCount];

            ExecutingReadEeprom(eepromAddress, byteCount);

            Array.Copy(eeprom, eepromAddress, buffer, 0, byteCount);

            ExecutedReadEeprom(eepromAddress, byteCount);

            eepromAddress = -1;

            return new I2cCmdResult(buffer);
        }

        private I2cCmdResult ExecuteWriteCommand(I2cCmdWrite command)
        {
            var deviceAddressChunk = command.DeviceAddress & 0x03;
            // For example, device address 0x52 with data bytes 0x12, 0x34 gives 0x1234 + 2 *
            // 0x10000 = 0x21234, the reverse of Eeprom.PrepareAddresses.
            eepromAddress = (command.Data[0] << 8 | command.Data[1]) + deviceAddressChunk * 0x10000;
            var count = command.Data.Length - 2;

            // An address-only write moves the pointer and stores nothing.
            if (count > 0)
            {
                ExecutingWriteEeprom(eepromAddress, count);

                Array.Copy(command.Data, 2, eeprom, eepromAddress, count);

                ExecutedWriteEeprom(eepromAddress, count);
            }

            return new I2cCmdResult();
        }
    }
}
