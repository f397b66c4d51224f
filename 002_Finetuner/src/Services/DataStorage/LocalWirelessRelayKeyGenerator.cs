/*
 * Reads a wireless relay key from secure storage without a network call. The lookup key is the
 * lowercase hex form of the serial number, the same form under which the online relay generator
 * caches fetched keys.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads;
using Plugin.SecureStorage.Abstractions;

namespace Finetuner.Services.DataStorage
{
    public class LocalWirelessRelayKeyGenerator : Service, IWirelessRelayKeyGenerator
    {
        private readonly ISecureStorage secureStorage;

        public LocalWirelessRelayKeyGenerator(ISecureStorage secureStorage)
        {
            this.secureStorage = secureStorage;
        }

        public Task<byte[]> Get(byte[] serialNumber, CancellationToken cancellationToken = default(CancellationToken), AuthDeviceType authDeviceType = AuthDeviceType.Dfu)
        {
            // Only 8-byte serial numbers are accepted, so each lookup key is 16 hex digits long.
            if (serialNumber.Length != 8)
            {
                throw new ArgumentOutOfRangeException(nameof(serialNumber));
            }
            var serialNumberHex = HexStringConverter.ToHexString(serialNumber);
            var key = secureStorage.GetValue(serialNumberHex, null);

            if (key == null)
            {
                // A missing entry raises an exception rather than returning null, so callers must
                // handle the throw.
                throw new Exception("Wireless relay key could not be found locally");
            }

            return Task.FromResult(HexStringConverter.ToByteArray(key));
        }
    }
}
