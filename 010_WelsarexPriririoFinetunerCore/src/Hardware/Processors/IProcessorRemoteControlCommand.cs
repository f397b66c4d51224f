/*
 * Device command that runs a specific RemoteControlCommandBase with a timeout, alongside the
 * generic parameter-based ExecuteAsync it inherits.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl;
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{
    public interface IProcessorRemoteControlCommand : IDeviceCommand
    {
        Task ExecuteAsync(RemoteControlCommandBase command, int timeout, CancellationToken cancellationToken = default(CancellationToken));
    }
}
