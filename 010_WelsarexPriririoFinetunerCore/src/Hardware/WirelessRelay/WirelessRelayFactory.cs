namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay
{
    using Welsarex.Core;

    public class WirelessRelayFactory : Service, IWirelessRelayFactory
    {
        /// <summary>
        /// Each call builds a new relay on the given service host, and nothing is pooled.
        /// </summary>
        public IWirelessRelay Create(IService serviceHost)
        {
            return new WirelessRelay(serviceHost);
        }
    }
}
