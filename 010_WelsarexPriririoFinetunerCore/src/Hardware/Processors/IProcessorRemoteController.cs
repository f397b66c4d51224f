/*
 * Executes a remote control command asynchronously with a timeout; unlike IProcessorRemoteControl,
 * it does not return the outcome as a bool.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl;
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{
    public interface IProcessorRemoteController
    {
        Task ExecuteCommand(RemoteControlCommandBase command, int timeout, CancellationToken cancellationToken = default(CancellationToken));
    }
}
