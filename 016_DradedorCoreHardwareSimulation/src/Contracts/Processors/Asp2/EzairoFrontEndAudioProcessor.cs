/*
 * Simulates an audio processor at I2C address 0x62. Reads return microphone levels once a matching
 * write command has been seen, and an empty result before that.
 */
using System;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Hardware.Simulation.Contracts.Connectivity.I2c;
using Dradedor.Core.Hardware.Simulation.Processors.Asp2;

namespace Dradedor.Core.Hardware.Simulation.Contracts.Processors.Asp2
{
    public class EzairoFrontEndAudioProcessor : II2cDevice
    {
        private const int deviceAddress = 0b_0110_0010;
        private const byte aiInputPowerCommandId = 0b_01011100;
        private readonly MicrophoneLevelsGenerator microphoneLevelsGenerator = new MicrophoneLevelsGenerator();

        /// <summary>
        /// Set by the first matching write and never cleared, so every later read returns a fresh
        /// microphone-level frame.
        /// </summary>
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
                    if (lastCommandId == aiInputPowerCommandId)
                    {
                        // Each read advances the generator by one step.
                        return new I2cCmdResult(microphoneLevelsGenerator.Next());
                    }

                    return new I2cCmdResult();

                case I2cCmdWrite write:
                    // The top bit of the first data byte is ignored, so 0xDC and 0x5C both select
                    // the command. Other writes leave lastCommandId as it was.
                    if ((write.Data[0] & 0b_01111111) == aiInputPowerCommandId)
                    {
                        lastCommandId = aiInputPowerCommandId;
                    }
                    return new I2cCmdResult();

                default:
                    throw new ArgumentException("Unsupported command.");
            }
        }
    }
}
