/*
 * Contract for a simulated I2C device; the bus calls ExecuteCommand only after CanExecuteCommand
 * returns true.
 */
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;

namespace Dradedor.Core.Hardware.Simulation.Contracts.Connectivity.I2c
{
    public interface II2cDevice
    {
        bool CanExecuteCommand(I2cCmdBase command);
        I2cCmdResult ExecuteCommand(I2cCmdBase command);
    }
}
