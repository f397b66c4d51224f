/*
 * Simulates an I2C socket by passing each command, in order, to every device simulation that
 * claims it, and collecting one result per executing device. A command that no device accepts adds
 * no result, and one accepted by several devices adds several, so the result list need not line up
 * with the command list. Virtual hooks run before and after each command.
 */
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;
using System.Collections.Generic;
using System.Threading;

namespace Dradedor.Legacy.Core.Hardware.Processors
{
    public class I2cSocketSimulation : II2cSocket
    {
        private readonly IEnumerable<II2cDeviceSimulation> devices;

        public I2cSocketSimulation(IEnumerable<II2cDeviceSimulation> devices)
        {
            this.devices = devices;
        }

        public IReadOnlyList<I2cCmdResult> Execute(IReadOnlyList<I2cCmdBase> commands, CancellationToken cancellationToken)
        {
            var results = new List<I2cCmdResult>();

            foreach (var command in commands)
            {
                ExecutingCommand(command);

                foreach (var deviceSimulation in devices)
                {
                    if (deviceSimulation.CanExecuteCommand(command))
                    {
                        results.Add(deviceSimulation.ExecuteCommand(command));
                    }
                }

                ExecutedCommand(command);
            }

            return results;
        }

        protected virtual void ExecutingCommand(I2cCmdBase command) { }

        protected virtual void ExecutedCommand(I2cCmdBase command) { }
    }
}
