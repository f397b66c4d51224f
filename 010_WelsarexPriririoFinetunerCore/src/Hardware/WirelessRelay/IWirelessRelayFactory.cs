/*
 * Service that creates wireless relay instances bound to a given service host.
 */
using Welsarex.Core;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay
{
    public interface IWirelessRelayFactory : IService
    {
        IWirelessRelay Create(IService serviceHost);
    }
}
