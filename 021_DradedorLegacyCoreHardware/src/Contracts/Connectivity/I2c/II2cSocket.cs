/*
 * Declares one call that sends a list of I2C commands and returns their results.
 */
using System.Collections.Generic;
using System.Threading;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c
{
    public interface II2cSocket
    {
        IReadOnlyList<I2cCmdResult> Execute(IReadOnlyList<I2cCmdBase> commands, CancellationToken cancellationToken);
    }
}
