/*
 * Obtains key bytes asynchronously from a serial number. The authentication device type defaults
 * to MobileApp and comes after the cancellation token, so callers who set it without a token
 * should use a named argument.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets;
using MasterCommandPayloads = Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads;
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay
{
    public interface IWirelessRelayKeyGenerator
    {
        Task<byte[]> Get(byte[] serialNumber, CancellationToken cancellationToken = default(CancellationToken), MasterCommandPayloads.AuthDeviceType authDeviceType = MasterCommandPayloads.AuthDeviceType.MobileApp);
    }
}
