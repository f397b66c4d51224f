/*
 * Holds a tree of typed key/value primitives plus child bags, and turns it into bytes and back.
 * Each bag writes a header (type id, internal id, version), then its primitives, then its children
 * recursively, with both lists prefixed by 16-bit counts. Serialize can wrap the whole body in
 * AES-128 CBC encryption taken from a key store, and the matching DeserializeV2 overload decrypts
 * before parsing. V1 reads the version as a 16-bit field and uses V1 primitives; V2 reads one byte
 * and uses V2 primitives, which is the layout Serialize writes. Typed getters look primitives up
 * by key and check the stored type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dradedor.Core.Utility.Common.Contracts.Cipher;
using Dradedor.Core.Utility.Common.KeyManagement;

namespace Dradedor.Core.Hardware.Processors.DescriptiveData
{
    internal class DataBag
    {
        public DataBag(short typeId, short internalId, byte version)
        {
            TypeId = typeId;
            InternalId = internalId;
            Version = version;
        }

        /// <summary>
        /// Used by deserialization. ToDictionary throws ArgumentException if two primitives share a
        /// key, so a duplicate key in the input fails the whole parse.
        /// </summary>
        private DataBag(short typeId, short internalId, byte version, IEnumerable<Primitive> primitives, IEnumerable<DataBag> children)
        {
            TypeId = typeId;
            InternalId = internalId;
            Version = version;
            this.primitives = primitives.ToDictionary(p => p.Key, p => p);
            this.children = children.ToList();
        }

        public short TypeId { get; }

        public short InternalId { get; }

        public byte Version { get; }

        /// <summary>
        /// Exposes the live list, typed as read-only, so children added later through AddChild
        /// appear in it.
        /// </summary>
        public IReadOnlyCollection<DataBag> Children => children;

        /// <summary>
        /// Layout, little-endian: Int16 TypeId, Int16 InternalId, byte Version, UInt16 primitive
        /// count, each primitive's bytes, UInt16 child count, each child's bytes. An empty bag is
        /// 2+2+1+2+2 = 9 bytes.
        /// </summary>
        public byte[] Serialize()
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(TypeId);
                writer.Write(InternalId);
                writer.Write(Version);

                writer.Write((ushort)primitives.Count);
                foreach (var primitive in primitives.Values)
                {
                    // Writing a byte[] adds the raw bytes with no length prefix; the reader finds
                    // the end of each primitive from its type code.
                    writer.Write(primitive.Serialize());
                }

                writer.Write((ushort)children.Count);
                foreach (var child in children)
                {
                    writer.Write(child.Serialize());
                }

                return stream.ToArray();
            }
        }

        /// <summary>
        /// Children are serialized unencrypted, and then the whole body, children included, is
        /// encrypted as one block. With AES and PKCS7 padding the output is a multiple of 16 bytes,
        /// so the 9-byte empty bag becomes 16.
        /// </summary>
        public byte[] Serialize(IKeyStore encryptionKeyStore)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(TypeId);
                writer.Write(InternalId);
                writer.Write(Version);

                writer.Write((ushort)primitives.Count);
                foreach (var primitive in primitives.Values)
                {
                    writer.Write(primitive.Serialize());
                }

                writer.Write((ushort)children.Count);
                foreach (var child in children)
                {
                    writer.Write(child.Serialize());
                }

                var cipher = Cipher(encryptionKeyStore);
                return cipher.Encrypt(stream.ToArray());
            }
        }

        /// <summary>
        /// The same key, IV, mode and padding serve both encryption and decryption, so the
        /// generator and the parser need key stores that return the same values.
        /// </summary>
        private static ISymmetricBlockCipher Cipher(IKeyStore encryptionKeyStore)
        {
            return SymmetricCipherFactory.AES(128, encryptionKeyStore.GetKey(), encryptionKeyStore.GetIv(), BlockCipherMode.CBC, BlockPaddingMode.PKCS7);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the key already exists, and the Primitive
        /// constructor throws for unsupported value types.
        /// </summary>
        public void AddPrimitive<T>(ushort key, T source, byte version)
        {
            primitives.Add(key, new Primitive(key, source, version));
        }

        public void AddChild(DataBag child)
        {
            children.Add(child);
        }

        public static DataBag DeserializeV1(BinaryReader reader)
        {
            var typeId = reader.ReadInt16();
            var internalId = reader.ReadInt16();
            // V1 stores the version in two bytes; only the low byte is kept.
            var version = (byte)reader.ReadInt16();

            var primitives = new List<Primitive>();
            ushort primitiveCount = reader.ReadUInt16();
            for (ushort i = 0; i < primitiveCount; i++)
            {
                primitives.Add(Primitive.DeserializeV1(reader));
            }

            var childrenCount = reader.ReadUInt16();
            var children = new List<DataBag>();
            for (ushort i = 0; i < childrenCount; i++)
            {
                children.Add(DeserializeV1(reader));
            }

            return new DataBag(typeId, internalId, version, primitives, children);
        }

        public static DataBag DeserializeV2(BinaryReader reader)
        {
            var typeId = reader.ReadInt16();
            var internalId = reader.ReadInt16();
            var version = reader.ReadByte();

            var primitives = new List<Primitive>();
            ushort primitiveCount = reader.ReadUInt16();
            for (ushort i = 0; i < primitiveCount; i++)
            {
                primitives.Add(Primitive.DeserializeV2(reader));
            }

            var childrenCount = reader.ReadUInt16();
            var children = new List<DataBag>();
            for (ushort i = 0; i < childrenCount; i++)
            {
                children.Add(DeserializeV2(reader));
            }

            return new DataBag(typeId, internalId, version, primitives, children);
        }

        /// <summary>
        /// length is the number of encrypted bytes to take from reader. They are decrypted in one
        /// piece, and the plaintext is parsed with the unencrypted V2 reader.
        /// </summary>
        public static DataBag DeserializeV2(BinaryReader reader, int length, IKeyStore encryptionKeyStore)
        {
            var cipher = Cipher(encryptionKeyStore);
            var serializationData = cipher.Decrypt(reader.ReadBytes(length));
            using (var memoryStream = new MemoryStream(serializationData))
            using (var memoryReader = new BinaryReader(memoryStream))
            {
                return DeserializeV2(memoryReader);
            }
        }

        public Primitive GetPrimitive(ushort key)
        {
            if (!primitives.TryGetValue(key, out var pair))
            {
                throw new ArgumentException(PrependId($"Item with key {key} does not exist."));
            }

            return pair;
        }

        /// <summary>
        /// is T matches only the exact boxed type. A value stored as short and read with
        /// GetPrimitive&lt;int&gt; throws rather than being widened. A missing key throws through
        /// GetPrimitive(ushort).
        /// </summary>
        public (T value, byte version) GetPrimitive<T>(ushort key)
        {
            var primitive = GetPrimitive(key);
            if (primitive.Value is T result)
            {
                return (result, primitive.Version);
            }

            throw new ArgumentException(PrependId($"Type mismatch in GetPrimitive. Expected:{typeof(T)} Actual:{primitive.Value.GetType()} (Version:{primitive.Version})"));
        }

        /// <summary>
        /// A missing key gives null, but a present key with the wrong type still throws, as in
        /// GetPrimitive&lt;T&gt;.
        /// </summary>
        public (T, byte)? GetOptionalPrimitive<T>(ushort key)
        {
            if (!primitives.TryGetValue(key, out var primitive))
            {
                return null;
            }

            if (primitive.Value is T result)
            {
                return (result, primitive.Version);
            }

            throw new ArgumentException(PrependId($"Type mismatch in GetPrimitive. Expected:{typeof(T)} Actual:{primitive.Value.GetType()} (Version:{primitive.Version})"));
        }

        /// <summary>
        /// Ids are shown as four hex digits: TypeId 10 gives 000A, and a negative short such as -1
        /// gives FFFF.
        /// </summary>
        private string PrependId(string message) => $"Data bag [type:{TypeId:X4}|id:{InternalId:X4}|version:{Version}]: " + message;

        private readonly Dictionary<ushort, Primitive> primitives = new Dictionary<ushort, Primitive>();
        private readonly List<DataBag> children = new List<DataBag>();
    }
}
