/*
 * Fetches a wireless relay key from the REST API by serial number. The hex reply is cached in
 * secure storage so the local relay generator can read it offline.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads;
using Plugin.SecureStorage.Abstractions;

namespace Finetuner.Services.DataStorage
{
    public class OnlineWirelessRelayKeyGenerator : Service, IWirelessRelayKeyGenerator
    {
        private readonly IFinetunerRestApi finetunerRestApi;

        private readonly ISecureStorage secureStorage;

        public OnlineWirelessRelayKeyGenerator(IFinetunerRestApi fintunerRestApi, ISecureStorage secureStorage)
        {
            finetunerRestApi = fintunerRestApi;
            this.secureStorage = secureStorage;
        }

        public async Task<byte[]> Get(byte[] serialNumber, CancellationToken cancellationToken = default(CancellationToken),
            AuthDeviceType authDeviceType = AuthDeviceType.Dfu)
        {
            // HexStringConverter gives lowercase hex, so bytes 01 through 08 give
            // "0102030405060708". The local generator builds the same string, so both classes
            // share one storage entry.
            var serialNumberHex = HexStringConverter.ToHexString(serialNumber);
            var keyHex = await finetunerRestApi.GetHardwareKey(MedicalDeviceType.WirelessRelay, serialNumberHex);

            // The reply is stored as returned, overwriting any earlier value for this serial
            // number.
            secureStorage.SetValue(serialNumberHex, keyHex);

            return HexStringConverter.ToByteArray(keyHex);
        }
    }
}
