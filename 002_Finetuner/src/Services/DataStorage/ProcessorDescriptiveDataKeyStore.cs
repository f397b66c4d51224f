/*
 * Supplies the public key for descriptive processor data. The key is read from secure storage, and
 * the code falls back to the REST API's device encryption key set only when no cached copy exists.
 * A fetched key is stored as hex, so later calls need no network.
 */
using System.Threading;
using System.Threading.Tasks;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Dradedor.Core.Utility.Common.KeyManagement;
using Plugin.SecureStorage.Abstractions;

namespace Finetuner.Services.DataStorage
{
    internal class ProcessorDescriptiveDataKeyStore : Service, IProcessorDescriptiveDataKeyStore
    {
        private const string descriptiveDataPrefix = "DescriptiveDataKeyStore";

        /// <summary>
        /// The storage entry name "DescriptiveDataKeyStorePublicKey" is built from the prefix at
        /// compile time.
        /// </summary>
        private const string publicKeyId = descriptiveDataPrefix + "PublicKey";

        private readonly ISecureStorage secureStorage;

        private readonly IFinetunerRestApi finetunerRestApi;

        public ProcessorDescriptiveDataKeyStore(ISecureStorage secureStorage, IFinetunerRestApi finetunerRestApi)
        {
            this.secureStorage = secureStorage;
            this.finetunerRestApi = finetunerRestApi;
        }

        public async Task<IAsymmetricKeyStore> GetAsymmetricKeyStore(CancellationToken cancellationToken = default(CancellationToken))
        {
            var publicKeyString = secureStorage.GetValue(publicKeyId, null);
            var publicKey = publicKeyString != null ? HexStringConverter.ToByteArray(publicKeyString) : null;

            if (publicKey == null)
            {
                var keys = await finetunerRestApi.GetDeviceEncryptionKeySet();
                publicKey = keys.DescriptiveDataVerification.PublicKey;
                secureStorage.SetValue(publicKeyId, HexStringConverter.ToHexString(publicKey));
            }

            // Only the public half is set, so the returned store's private key is null.
            return new AsymmetricKeyStore(publicKey);
        }
    }
}
