/*
 * Creates a processor I2C session and optionally accepts a cancellation token.
 */
using System.Threading;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication
{
    public interface IProcessorI2cSessionsCreator
    {
        IProcessorI2cSession Create(CancellationToken cancellationToken = new CancellationToken());
    }
}
