/*
 * Runs a batch of I2C commands and returns a list of results. The batch can be cancelled through
 * the token.
 */
namespace Dradedor.Core.Hardware.Contracts.Connectivity.I2c
{
    using System.Collections.Generic;
    using System.Threading;

    public interface II2cSocket
    {
        IReadOnlyList<I2cCmdResult> Execute(IReadOnlyList<I2cCmdBase> commands, CancellationToken cancellationToken);
    }
}
