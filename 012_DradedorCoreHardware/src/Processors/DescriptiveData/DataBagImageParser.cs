/*
 * Reads an image header and hands the image to the version-1 or version-2 deserializer. It checks
 * the length prefix against the image size and accepts only format versions 1 and 2. The generator
 * name is read but used only in the error message. Version 1 goes to the CRC-checked reader
 * without keys. Version 2 goes to the signature-checked reader with the verification key store
 * and, if present, the encryption key store.
 */
using Dradedor.Core.Utility.Common.KeyManagement;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors.DescriptiveData
{
    internal class DataBagImageParser
    {
        /// <summary>
        /// Appears in the unsupported-version message as "1, 2".
        /// </summary>
        private static readonly IReadOnlyCollection<byte> parsedVersions = new byte[] { version1, version2 };

        private const byte version1 = 1;
        private const byte version2 = 2;

        private const int dataOffset = 4; // Note: the data stored after the length prefix

        public DataBagImageParser(IAsymmetricKeyStore verificationKeyStore)
        {
            this.verificationKeyStore  = verificationKeyStore;
        }

        public DataBagImageParser(IAsymmetricKeyStore verificationKeyStore, IKeyStore encryptionKeyStore)
        {
            this.verificationKeyStore  = verificationKeyStore;
            this.encryptionKeyStore = new Optional<IKeyStore>(encryptionKeyStore);
        }
        public DataBag Parse(byte[] image)
        {
            using (var stream = new MemoryStream(image))
            using (var reader = new BinaryReader(stream))
            {
                var imageLength = reader.ReadInt32();
                // Rejects zero, negative values and any value larger than the whole image.
                if (imageLength <= 0 || imageLength > stream.Length)
                {
                    throw new ArgumentException($"Invalid data length ({imageLength}) for deserialization!");
                }

                var name = reader.ReadString();
                var serializeVersion = reader.ReadByte();
                if (!parsedVersions.Contains(serializeVersion))
                {
                    throw new ArgumentException($"Data is from an unknown generator! Name: '{name}', version: '{serializeVersion}' " +
                                                "(Supported versions: '" + string.Join(", ", parsedVersions) + "')");
                }

                // Rewinds to just past the length prefix, so the deserializers see the name and
                // version again; their offsets count from the start of the stream.
                stream.Seek(dataOffset, SeekOrigin.Begin);
                if (serializeVersion == version1)
                {
                    var deserializer = new DataBagBinaryDeserializerV1();
                    // The reader inside the deserializer closes this stream when it finishes.
                    return deserializer.Deserialize(stream, imageLength);
                }

                // Without an encryption key store, a version-2 image is parsed as plaintext.
                if (encryptionKeyStore.HasValue)
                {
                    var deserializer = new DataBagBinaryDeserializerV2(verificationKeyStore, encryptionKeyStore.Value);
                    return deserializer.Deserialize(stream, imageLength);
                }
                else
                {
                    var deserializer = new DataBagBinaryDeserializerV2(verificationKeyStore);
                    return deserializer.Deserialize(stream, imageLength);
                }
            }
        }

        private readonly IAsymmetricKeyStore verificationKeyStore;
        private readonly Optional<IKeyStore> encryptionKeyStore;
    }
}
