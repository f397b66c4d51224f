namespace Dradedor.Legacy.Core.Hardware.Processors
{
    using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;

    /// <summary>
    /// Defines a simulation for any I²C device.
    /// </summary>
    public interface II2cDeviceSimulation
    {
        /// <summary>
        /// Determines whether the specified command can be executed by this simulation instance.
        /// </summary>
        /// <param name="command">The <see cref="I2cCmdBase"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool CanExecuteCommand(I2cCmdBase command);

        /// <summary>
        /// Executes the specified I²C command.
        /// </summary>
        /// <param name="command">The <see cref="I2cCmdBase"/>.</param>
        /// <returns>The result of the I²C command execution.</returns>
        I2cCmdResult ExecuteCommand(I2cCmdBase command);
    }
}
