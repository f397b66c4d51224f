/*
 * Builds a version-2 image from a data bag. The image holds a 4-byte length prefix, the generator
 * name, the format version and the bag's bytes (encrypted when an encryption key store is given).
 * An ECDSA signature over everything after the prefix follows. The prefix is filled in last, once
 * the total size is known.
 */
using Dradedor.Core.Utility.Common.KeyManagement;
using System.IO;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Common.Contracts.Signing;

namespace Dradedor.Core.Hardware.Processors.DescriptiveData
{
    internal class DataBagImageGenerator
    {
        public static readonly string Name = "BinarySerializer";
        private const byte serializeVersion = 2; 
        private const int dataOffset = 4; // Note: the data stored after the length prefix

        public DataBagImageGenerator(IAsymmetricKeyStore verificationKeyStore)
        {
            this.verificationKeyStore = verificationKeyStore;
        }

        public DataBagImageGenerator(IAsymmetricKeyStore verificationKeyStore, IKeyStore encryptionKeyStore)
        {
            this.verificationKeyStore = verificationKeyStore;
            this.encryptionKeyStore = new Optional<IKeyStore>(encryptionKeyStore);
        }
        public byte[] Generate(DataBag source)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                // generate
                writer.Write(int.MinValue); // placeholder
                // BinaryWriter writes the string with a length prefix, which is what ReadString in
                // the parser expects.
                writer.Write(Name);
                writer.Write(serializeVersion);
                writer.Write(encryptionKeyStore.HasValue ? source.Serialize(encryptionKeyStore.Value) : source.Serialize());

                var privateKey = verificationKeyStore.GetPrivateKey();
                ISigner signer = SigningFactory.CreateEcdsaSigner(privateKey);
                // Covers the name, the version and the bag bytes; the signature has not been
                // written yet.
                var length = (int)(stream.Length - dataOffset);
                byte[] data = new byte[length];

                stream.Seek(dataOffset, SeekOrigin.Begin);
                // Reading leaves the position at the end of the stream, so the signature is
                // appended after the data.
                stream.Read(data, 0, length);

                writer.Write(signer.CreateSignature(data));

                // write length
                writer.Seek(0, SeekOrigin.Begin);
                // The stored length includes the signature; the V2 deserializer subtracts the
                // signature size to find the signed bytes.
                writer.Write((int)(stream.Length - dataOffset));
                return stream.ToArray();
            }
        }

        private readonly IAsymmetricKeyStore verificationKeyStore;
        private readonly Optional<IKeyStore> encryptionKeyStore;
    }
}
