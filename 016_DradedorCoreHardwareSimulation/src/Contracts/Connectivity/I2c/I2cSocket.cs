/*
 * Simulated I2C bus that runs each command in order. It offers every command to every registered
 * device, collects a result from each device that accepts it, and calls overridable hooks before
 * and after each command.
 */
using System.Collections.Generic;
using System.Threading;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;

namespace Dradedor.Core.Hardware.Simulation.Contracts.Connectivity.I2c
{
    public class I2cSocket : II2cSocket
    {
        private readonly IEnumerable<II2cDevice> devices;

        public I2cSocket(IEnumerable<II2cDevice> devices)
        {
            this.devices = devices;
        }

        public IReadOnlyList<I2cCmdResult> Execute(IReadOnlyList<I2cCmdBase> commands, CancellationToken cancellationToken)
        {
            var results = new List<I2cCmdResult>();

            foreach (var command in commands)
            {
                ExecutingCommand(command);

                // A command can produce zero, one or several results, so the results do not line
                // up one-to-one with the commands.
                foreach (var device in devices)
                {
                    if (device.CanExecuteCommand(command))
                    {
                        results.Add(device.ExecuteCommand(command));
                    }
                }

                ExecutedCommand(command);
            }

            return results;
        }

        protected virtual void ExecutingCommand(I2cCmdBase command)
        {
        }

        protected virtual void ExecutedCommand(I2cCmdBase command)
        {
        }
    }
}
