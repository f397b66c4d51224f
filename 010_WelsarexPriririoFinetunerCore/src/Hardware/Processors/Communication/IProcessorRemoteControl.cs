/*
 * Sends one remote control command to a processor with a timeout and a cancellation token, and
 * returns whether it succeeded.
 */
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl;
using System.Threading;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication
{
    public interface IProcessorRemoteControl
    {
        bool SendRemoteControlCommand(RemoteControlCommandBase command, int timeout, CancellationToken cancellationToken = default(CancellationToken));
    }
}
