/*
 * Module command contract: ThrowIfPreconditionsNotMet throws when protocol, mode or error flag
 * rule the command out; Execute runs it over an I2C socket.
 */
using System.Threading;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule
{
    internal interface ITelemetryAndFittingModuleCommand
    {
        void ThrowIfPreconditionsNotMet(
            DataProtocol dataProtocol,
            Mode mode,
            bool errorFlag);
        void Execute(
            II2cSocket i2cSocket,
            CancellationToken cancellationToken = default(CancellationToken));
    }
}
