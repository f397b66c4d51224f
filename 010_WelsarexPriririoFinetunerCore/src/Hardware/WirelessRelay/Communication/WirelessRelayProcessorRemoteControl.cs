/*
 * Adapts the wireless relay to IProcessorRemoteControl for one fixed processor side. Each command
 * is forwarded to the relay together with that side, and the relay's boolean result is returned
 * unchanged.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication
{
    public class WirelessRelayProcessorRemoteControl : IProcessorRemoteControl
    {
        private readonly IWirelessRelay _wirelessRelay;
        private readonly ProcessorSide _side;

        public WirelessRelayProcessorRemoteControl(IWirelessRelay wirelessRelay, ProcessorSide side)
        {
            _wirelessRelay = wirelessRelay;
            _side = side;
        }

        public bool SendRemoteControlCommand(RemoteControlCommandBase command, int timeout, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // The relay method takes the token before the timeout, so the two arguments are
            // swapped relative to this method's own parameters.
            return _wirelessRelay.SendRemoteControlCommand(_side, command, cancellationToken, timeout);
        }
    }
}
