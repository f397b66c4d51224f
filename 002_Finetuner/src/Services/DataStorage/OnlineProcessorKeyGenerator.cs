/*
 * Fetches a processor key from the REST API and caches it in secure storage, so the local
 * generator can find it later without a connection.
 */
using System;
using System.Threading.Tasks;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;
using Welsarex.Asgard.Backend.Models.Common;
using Plugin.SecureStorage.Abstractions;

namespace Finetuner.Services.DataStorage
{
    public class OnlineProcessorKeyGenerator : Service, IProcessorKeyGenerator
    {
        private readonly IFinetunerRestApi finetunerRestApi;

        private readonly ISecureStorage secureStorage;

        public OnlineProcessorKeyGenerator(IFinetunerRestApi finetunerRestApi, ISecureStorage secureStorage)
        {
            this.finetunerRestApi = finetunerRestApi;
            this.secureStorage = secureStorage;
        }

        public async Task<byte[]> GetProcessorKey(int processorId)
        {
            var processorIdHex = ByteDataConverter.GetBytes(processorId, Endianness.Little, 3).AsHexString("");
            // The id hex string is built exactly as in the local generator and serves both as the
            // request parameter and as the cache entry name.
            var processorKeyHex = await finetunerRestApi.GetHardwareKey(MedicalDeviceType.UnknownProcessor, processorIdHex);

            // This overwrites any earlier cached value for the same id, so the local copy follows
            // the latest server reply.
            secureStorage.SetValue(processorIdHex, processorKeyHex);

            return HexStringConverter.ToByteArray(processorKeyHex);
        }
    }
}
