/*
 * Simulates an I2C controller at address 0x65 that reports battery charge or health. A write whose
 * first byte is one of the two command IDs selects that ID, and other writes keep the previous
 * selection. After a selection, each read returns a fresh 4-byte reply; before any selection,
 * reads return an empty result.
 */
using System;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Hardware.Simulation.Contracts.Connectivity.I2c;
using Dradedor.Core.Utility.Common.Contracts.Hash;

namespace Dradedor.Core.Hardware.Simulation.Contracts.Processors.Button3
{
    public class Button3InterfaceController : II2cDevice
    {
        private const int deviceAddress = 0b_0110_0101;

        private const byte batteryChargeStateCommandId =  0b_00010010;
        private const byte batteryHealthStateCommandId =  0b_00010011;

        /// <summary>
        /// Static, so all instances share one generator.
        /// </summary>
        private static readonly Random random = new Random();
        private byte lastCommandId = 0;

        public bool CanExecuteCommand(I2cCmdBase command)
        {
            switch (command)
            {
                case I2cCmdRead _:
                case I2cCmdWrite _:
                    return command.DeviceAddress == deviceAddress;

                default:
                    return false;
            }
        }

        public I2cCmdResult ExecuteCommand(I2cCmdBase command)
        {
            if (command.DeviceAddress != deviceAddress)
            {
                throw new ArgumentException("Invalid device address.");
            }

            switch (command)
            {
                case I2cCmdRead read:
                    if (lastCommandId == batteryChargeStateCommandId || lastCommandId == batteryHealthStateCommandId)
                    {
                        return new I2cCmdResult(GenerateRandomPercentageResult());
                    }

                    return new I2cCmdResult();

                case I2cCmdWrite write:
                    if (write.Data[0] == batteryChargeStateCommandId)
                    {
                        lastCommandId = batteryChargeStateCommandId;
                    }
                    else if (write.Data[0] == batteryHealthStateCommandId)
                    {
                        lastCommandId = batteryHealthStateCommandId;
                    }
                    return new I2cCmdResult();

                default:
                    throw new ArgumentException("Unsupported command.");
            }
        }

        private byte[] GenerateRandomPercentageResult()
        {
            // Reply layout: the command ID, a value from 0 to 99 (the upper bound of Next is
            // exclusive), then a CRC16 over those two bytes.
            var result = new byte[]
            {
                lastCommandId,                    // Command id
                (byte) random.Next(0, 100),       // Value
                0, 0                              // CRC placeholder
            };

            // CRC16 with polynomial 0x1021 and initial value 0xFFFF.
            var crc = HashFactory.CRC16(0x1021, 0xFFFF, true, true);
            // Hashes only bytes 0 and 1, then stores checksum[0] at byte 2 and checksum[1] at byte
            // 3.
            var checksum = crc.Compute(result, 0, 2);
            result[2] = checksum[0];
            result[3] = checksum[1];

            return result;
        }
    }
}
