/*
 * Verifies an ECDSA signature over a version-2 image, then parses the data bag, decrypting it
 * first when an encryption key store was supplied. The caller positions the stream just after the
 * length prefix and passes that prefix's value, which covers the signed bytes plus the trailing
 * signature.
 */
using Dradedor.Core.Utility.Common.KeyManagement;
using System;
using System.IO;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Common.Contracts.Signing;

namespace Dradedor.Core.Hardware.Processors.DescriptiveData
{
    internal class DataBagBinaryDeserializerV2
    {
        public DataBagBinaryDeserializerV2(IAsymmetricKeyStore verificationKeyStore)
        {
            this.verificationKeyStore = verificationKeyStore;
        }

        public DataBagBinaryDeserializerV2(IAsymmetricKeyStore verificationKeyStore, IKeyStore encryptionKeyStore)
        {
            this.verificationKeyStore  = verificationKeyStore;
            this.encryptionKeyStore = new Optional<IKeyStore>(encryptionKeyStore);
        }

        public DataBag Deserialize(Stream stream, int length)
        {
            using (var reader = new BinaryReader(stream))
            {
                // verify signature
                var publicKey = verificationKeyStore.GetPublicKey();
                var verifier = SigningFactory.CreateEcdsaVerifier(publicKey);
                int signatureLength = verifier.SignatureSizeBytes();
                // The signature takes the last signatureLength bytes of length; everything before
                // it is the signed data.
                int dataLength = length - signatureLength;

                byte[] byteArray = new byte[dataLength];
                byte[] signature = new byte[signatureLength];
                reader.Read(byteArray, 0, byteArray.Length);
                reader.Read(signature, 0, signatureLength);

                // Verify throws an ArgumentException for an invalid signature.
                verifier.Verify(byteArray, signature);

                // deserialize (and decrypt)
                stream.Seek(dataBagOffset, SeekOrigin.Begin);
                // The encrypted payload runs from dataBagOffset up to the start of the signature,
                // hence the stream length minus both.
                return encryptionKeyStore.HasValue
                    ? DataBag.DeserializeV2(reader, (int)stream.Length - dataBagOffset - signatureLength, encryptionKeyStore.Value)
                    : DataBag.DeserializeV2(reader);
            }
        }

        private readonly IAsymmetricKeyStore verificationKeyStore;
        private readonly Optional<IKeyStore> encryptionKeyStore;
        /// <summary>
        /// Skips the 4-byte length prefix, the name's length byte (one byte while the name is under
        /// 128 bytes), the name itself and the version byte. For the 16-character name that is
        /// 4+1+16+1 = 22.
        /// </summary>
        private readonly int dataBagOffset = 5 + DataBagImageGenerator.Name.Length + 1;
    }
}
