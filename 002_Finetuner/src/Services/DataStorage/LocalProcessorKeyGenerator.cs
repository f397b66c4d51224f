/*
 * Looks up a processor key without a network call. The processor id becomes a hex string, and that
 * string is the secure-storage entry under which the online processor generator caches each
 * fetched key.
 */
using System;
using System.Threading.Tasks;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;
using Plugin.SecureStorage.Abstractions;

namespace Finetuner.Services.DataStorage
{
    public class LocalProcessorKeyGenerator : Service, IProcessorKeyGenerator
    {
        private readonly ISecureStorage secureStorage;

        public LocalProcessorKeyGenerator(ISecureStorage secureStorage)
        {
            this.secureStorage = secureStorage;
        }

        public Task<byte[]> GetProcessorKey(int processorId)
        {
            var processorIdHex = ByteDataConverter.GetBytes(processorId, Endianness.Little, 3).AsHexString("");
            // Nothing here fetches or writes keys, so a lookup succeeds only for an id whose key
            // was stored earlier.
            var key = secureStorage.GetValue(processorIdHex, null);

            if (key == null)
            {
                throw new Exception("Processor key could not be found locally");
            }

            // The stored hex text is parsed back into bytes, and the returned task is already
            // complete because no I/O is awaited.
            return Task.FromResult(HexStringConverter.ToByteArray(key));
        }
    }
}
