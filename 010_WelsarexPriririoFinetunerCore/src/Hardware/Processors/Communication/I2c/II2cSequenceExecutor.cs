/*
 * Runs a cancellable sequence of I2C commands and returns one bool success for the whole sequence.
 */
using System.Collections.Generic;
using System.Threading;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.I2c
{
    public interface II2cSequenceExecutor
    {
        bool Execute(IEnumerable<I2cCommandBase> commands, CancellationToken cancellationToken = default(CancellationToken));
    }
}
