/*
 * Appends Wi2c master commands for I2C reads and writes, choosing each packet's receiver or
 * transmitter code from where it falls in a run of packets of the same kind. Each call creates one
 * command packet. If the list's last entry is the same kind of packet, that entry's code is
 * rewritten to mark it as continuing, and the new packet takes the code that ends the run. An
 * empty list, or a last entry of the other kind, makes the new packet a standalone transfer.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Wi2c
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// <see cref="Wi2cMasterCommand"/> Extension methods
    /// </summary>
    public static class Wi2cMasterCommandExtensions
    {
        /// <summary>
        /// Reserve space for read in collection
        /// </summary>
        /// <param name="commands">List of I2C commands</param>
        /// <param name="i2cDeviceAddress">The I2C device address</param>
        /// <param name="numberOfBytesToRead">The total number of bytes to read</param>
        /// <returns>The newly created command</returns>
        public static Wi2cMasterCommand AddRead(
            this IList<Wi2cMasterCommand> commands,
            byte i2cDeviceAddress,
            int numberOfBytesToRead)
        {
            // The packet clamps NumberOfBytesToRead to 1 through 13, so a larger count here is
            // capped; Wi2cSequenceExecutor splits larger reads before calling this.
            var command = new Wi2cMasterReceiverCommandPacket
                              {
                                  I2cDeviceAddress = i2cDeviceAddress,
                                  NumberOfBytesToRead = numberOfBytesToRead,
                                  I2cCode = I2cReceiverCode.StartReceiving
                              };

            var i2CCommand = new Wi2cMasterCommand { CommandPacket = command };
            if (commands.Count == 0)
            {
                commands.Add(i2CCommand);
                return i2CCommand;
            }

            // The as-cast yields null when the last entry is a transmitter packet, so a read that
            // follows a write starts a new run instead of extending it.
            var previousCommand = commands.LastOrDefault()?.CommandPacket as Wi2cMasterReceiverCommandPacket;
            if (previousCommand != null)
            {
                // Example: three reads in a row end as StartReceivingButContinue,
                // StopReceivingButContinue and StopReceiving. Only the first keeps a start code,
                // which is one of the two codes for which the packet writes the device address.
                // Other previous codes are left unchanged.
                switch (previousCommand.I2cCode)
                {
                    case I2cReceiverCode.StopReceiving:
                        previousCommand.I2cCode = I2cReceiverCode.StopReceivingButContinue;
                        break;
                    case I2cReceiverCode.StartReceiving:
                        previousCommand.I2cCode = I2cReceiverCode.StartReceivingButContinue;
                        break;
                }

                command.I2cCode = I2cReceiverCode.StopReceiving;
                commands.Add(i2CCommand);
                return i2CCommand;
            }

            // Reached when the last entry is not a receiver packet.
            command.I2cCode = I2cReceiverCode.StartReceiving;
            commands.Add(i2CCommand);
            return i2CCommand;
        }

        /// <summary>
        /// Add write command to the collection
        /// </summary>
        /// <param name="commands">List of I2C commands</param>
        /// <param name="i2cDeviceAddress">The I2C device address</param>
        /// <param name="data">Data array that is to be written across the I2C bus</param>
        /// <returns>The newly created command</returns>
        public static Wi2cMasterCommand AddWrite(
            this IList<Wi2cMasterCommand> commands,
            byte i2cDeviceAddress,
            byte[] data)
        {
            var command = new Wi2cMasterTransmitterCommandPacket
                              {
                                  I2cDeviceAddress = i2cDeviceAddress,
                                  I2cCode = I2cTransmitterCode.StartStopCommands,
                                  DataBytes = data
                              };

            var i2CCommand = new Wi2cMasterCommand { CommandPacket = command };
            if (commands.Count == 0)
            {
                commands.Add(i2CCommand);
                return i2CCommand;
            }

            var previousCommand = commands.LastOrDefault()?.CommandPacket as Wi2cMasterTransmitterCommandPacket;
            if (previousCommand != null)
            {
                // Example: three writes in a row end as StartCommandOnly,
                // StartStopContinueWithoutStopCommands and StartStopContinueCommands. Other
                // previous codes are left as they are.
                switch (previousCommand.I2cCode)
                {
                    case I2cTransmitterCode.StartStopContinueCommands:
                        previousCommand.I2cCode = I2cTransmitterCode.StartStopContinueWithoutStopCommands;
                        break;
                    case I2cTransmitterCode.StartStopCommands:
                        previousCommand.I2cCode = I2cTransmitterCode.StartCommandOnly;
                        break;
                }

                command.I2cCode = I2cTransmitterCode.StartStopContinueCommands;
                commands.Add(i2CCommand);
                return i2CCommand;
            }

            command.I2cCode = I2cTransmitterCode.StartStopCommands;
            commands.Add(i2CCommand);
            return i2CCommand;
        }
    }
}
