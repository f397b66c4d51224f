/*
 * Common base for I2C read and write commands, holding the bus device address, the stop condition
 * flag and a sleep duration tied to the command.
 */
using System;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c
{
    public abstract class I2cCmdBase
    {
        protected I2cCmdBase(int deviceAddress, bool stopCondition, TimeSpan sleepDuration)
        {
            DeviceAddress = deviceAddress;
            StopCondition = stopCondition;
            SleepDuration = sleepDuration;
        }

        public int DeviceAddress { get; }
        public bool StopCondition { get; }
        public TimeSpan SleepDuration { get; }

        public override string ToString()
        {
            // The address is printed in lowercase hex, so address 101 shows as 0x65.
            return $"device address: 0x{DeviceAddress:x}, stop condition: {StopCondition}, sleep duration: {SleepDuration.TotalMilliseconds} msec";
        }
    }
}
