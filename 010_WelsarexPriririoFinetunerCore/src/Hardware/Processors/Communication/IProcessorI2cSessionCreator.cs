/*
 * Opens a new processor I2C session, and the opening can be cancelled.
 */
using System.Threading;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication
{
    public interface IProcessorI2cSessionCreator
    {
        IProcessorI2cSession Create(CancellationToken cancellationToken = default(CancellationToken));
    }
}
