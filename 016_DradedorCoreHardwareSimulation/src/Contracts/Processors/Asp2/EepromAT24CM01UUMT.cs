/*
 * Simulates an I2C EEPROM backed by a caller-supplied 262,144-byte array that it reads and writes
 * in place. A write carries a big-endian two-byte address and optional data, and the low two bits
 * of the device address select one of four 64 KiB blocks. Each write leaves its address pending.
 * The next read copies from that address and then clears it, so every read needs a preceding
 * write, which may carry the address alone.
 */
using System;
using System.Collections.Generic;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Hardware.Simulation.Contracts.Connectivity.I2c;

namespace Dradedor.Core.Hardware.Simulation.Contracts.Processors.Asp2
{
    public class EepromAT24CM01UUMT : II2cDevice
    {
        /// <summary>
        /// Four consecutive device addresses answer, and their two low bits become bits 16 and 17
        /// of the memory address.
        /// </summary>
        private readonly HashSet<int> deviceAddresses = new HashSet<int>(new[] { 0b_1010000, 0b_1010001, 0b_1010010, 0b_1010011 });
        /// <summary>
        /// Each write sets this to its start address and a successful read clears it; it is not
        /// advanced past written data.
        /// </summary>
        private int? eepromAddress = null;
        private readonly byte[] eeprom;
        /// <summary>
        /// 4 * 128 * 512 = 262,144 bytes, the only array length the constructor accepts.
        /// </summary>
        private const int memorySize = 4 * 128 * 512;

        public EepromAT24CM01UUMT(byte[] eeprom)
        {
            if (eeprom == null)
            {
                throw new ArgumentNullException(nameof(eeprom));
            }

            if (eeprom.Length != memorySize)
            {
                throw new ArgumentException("Invalid EEPROM size.", nameof(eeprom));
            }

            this.eeprom = eeprom;
        }

        public bool CanExecuteCommand(I2cCmdBase command)
        {
            switch (command)
            {
                case I2cCmdRead _:
                case I2cCmdWrite _:
                    return deviceAddresses.Contains(command.DeviceAddress);

                default:
                    return false;
            }
        }

        public I2cCmdResult ExecuteCommand(I2cCmdBase command)
        {
            if (!deviceAddresses.Contains(command.DeviceAddress))
            {
                throw new ArgumentException("Invalid device address.", nameof(command));
            }

            switch (command)
            {
                case I2cCmdRead read:
                    return ExecuteReadCommand(read);

                case I2cCmdWrite write:
                    return ExecuteWriteCommand(write);

                default:
                    throw new ArgumentException("Unsupported command.", nameof(command));
            }
        }

        protected virtual void ExecutingReadEeprom(int address, int count)
        {
        }

        protected virtual void ExecutedReadEeprom(int address, int count)
        {
        }

        protected virtual void ExecutingWriteEeprom(int address, int count)
        {
        }

        protected virtual void ExecutedWriteEeprom(int address, int count)
        {
        }

        private I2cCmdResult ExecuteReadCommand(I2cCmdRead command)
        {
            if (eepromAddress == null)
            {
                throw new InvalidOperationException("EEPROM address not specified.");
            }

            var address = eepromAddress.Value;

            // If this check fails, the exception is thrown before the pending address is cleared,
            // so it stays set.
            if (address + command.ByteCount > eeprom.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(command), "Invalid EEPROM read length.");
            }

            var count = command.ByteCount;
            var result = new byte[count];
            ExecutingReadEeprom(address, count);
            Array.Copy(eeprom, address, result, 0, count);
            ExecutedReadEeprom(address, count);

            // Clearing forces a new address write before the next read.
            eepromAddress = null;

            return new I2cCmdResult(result);
        }

        private I2cCmdResult ExecuteWriteCommand(I2cCmdWrite command)
        {
            var addressBits = (command.DeviceAddress & 0b_0000_0011);
            // Example: device address 0b1010010 (block 2) with data bytes 0x01, 0x00 gives 0x0100
            // + 2 * 65536 = 131,328.
            var address = (command.Data[0] << 8 | command.Data[1]) + (addressBits * 65536);

            if (address < 0 || address >= eeprom.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(command), "Invalid EEPROM address.");
            }

            // The bytes after the two address bytes must fit between the address and the end of
            // the array; writes do not wrap.
            if (address + command.Data.Length - 2 > eeprom.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(command), "Invalid EEPROM write length.");
            }

            eepromAddress = address;

            var count = command.Data.Length - 2;

            // A two-byte write only sets the address, and the hooks run only when data is actually
            // copied.
            if (count > 0)
            {
                ExecutingWriteEeprom(address, count);
                Array.Copy(command.Data, 2, eeprom, address, count);
                ExecutedWriteEeprom(address, count);
            }

            return new I2cCmdResult();
        }
    }
}
