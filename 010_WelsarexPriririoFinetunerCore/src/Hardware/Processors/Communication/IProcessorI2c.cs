/*
 * Service that runs a batch of I2C commands on a processor, with cancellation by token, and
 * returns a single success flag.
 */
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.I2c;
using System.Collections.Generic;
using System.Threading;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication
{
    public interface IProcessorI2c: IService
    {
        bool ExecuteProcessorI2C(IEnumerable<I2cCommandBase> commands, CancellationToken cancellationToken = default(CancellationToken));
    }
}
