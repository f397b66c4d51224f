/*
 * Deserializes a length-prefixed, checksummed binary frame into a tree of SerializableDataBag
 * objects holding typed primitives and arrays. Deserialize checks the frame length, the checksum
 * and the serializer name and version header. For version 2 it also verifies an ECDSA P-256
 * signature using the public key from the key store. It then seeks back to just after the header
 * and hands the reader to the version 1 or version 2 recursive readers. Both readers funnel each
 * value through ReadValueAndAddPrimitive and DeserializeArray, which dispatch on the byte codes of
 * the nested TypeCode class. The stream must be seekable and must start the frame at position 0,
 * and it is disposed together with the reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dradedor.Legacy.Core.Utility.Common;
using Dradedor.Legacy.Core.Utility.Common.Crypto;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;

namespace Dradedor.Legacy.Core.Hardware.Processors.DescriptiveData
{
    /// <summary>
    /// Serializes and deserializes data bags.
    /// </summary>
    public static class DataBagBinarySerializer
    {
        // version 1: initial
        // version 2: introduce signature

        private const byte version1 = 1;
        /// <summary>
        /// Version 2 frames carry a 64-byte signature between the bag tree and the checksum, and
        /// their bags and primitives use byte versions instead of the version 1 layout.
        /// </summary>
        private const byte version2 = 2;

        private const byte serializedVersion = version2;

        /// <summary>
        /// Data bag types which can be deserialized by this implementation.
        /// </summary>
        private static readonly IReadOnlyCollection<byte> deserializedVersions = new byte[] { version1, version2 };

        /// <summary>
        /// Written as a length-prefixed string at the start of every frame body; Deserialize
        /// rejects any frame whose header string differs from this in any character.
        /// </summary>
        private const string name = "DataBagBinarySerializer";

        /// <summary>
        /// Byte size of the Int32 length prefix, so the frame body starts at absolute position 4;
        /// every Seek below is relative to the stream start, not to where the caller left the
        /// stream.
        /// </summary>
        private const int dataOffset = 4;
        /// <summary>
        /// Serializes the given root data bag to the stream.
        /// </summary>
        /// <param name="source">Source data bag.</param>
        /// <param name="stream">Output stream.</param>
        /// <param name="verificationKeyStore">Public key to sign with.</param>
        public static void Serialize(SerializableDataBag source, Stream stream, IAsymmetricKeyStore verificationKeyStore)
        {
            throw new NotImplementedException("[DataBagBinarySerializer] serialization method not implemented.");
        }

        /// <summary>
        /// Recursively writes a data bag to the output stream.
        /// </summary>
        /// <param name="source">Datas bag to write.</param>
        /// <param name="writer">Output writer.</param>
        private static void WriteDataBag(SerializableDataBag source, BinaryWriter writer)
        {
            // Bag header layout is TypeId, PublicId and Version in the widths of those properties,
            // followed by a ushort primitive count, so a bag with more than 65535 primitives or
            // children would have its count truncated by the casts.
            writer.Write(source.TypeId);
            writer.Write(source.PublicId);
            writer.Write(source.Version);
            writer.Write((ushort)source.Primitives.Count);

            foreach (KeyValuePair<ushort, Primitive> pair in source.Primitives)
            {
                writer.Write(pair.Key);
                writer.Write(pair.Value);
            }

            writer.Write((ushort)source.Children.Count);
            foreach (SerializableDataBag child in source.Children)
            {
                WriteDataBag(child, writer);
            }
        }

        /// <summary>
        /// Deserializes the stream into a data bag.
        /// </summary>
        /// <param name="stream">Stream to deserialize from.</param>
        /// <param name="verificationKeyStore">Public key to verify signature.</param>
        /// <returns>Deserialized data bag.</returns>
        public static SerializableDataBag Deserialize(Stream stream, IAsymmetricKeyStore verificationKeyStore)
        {
            using (BinaryReader reader = new BinaryReader(stream))
            {
                // BinaryReader reads the prefix as a little-endian Int32 giving the number of body
                // bytes that follow, checksum included.
                int dataLength = reader.ReadInt32();

                // Zero or negative lengths are rejected, and so is any length larger than the
                // whole stream; for a 100-byte stream, lengths 1 through 100 pass this check.
                if (dataLength <= 0 || dataLength > stream.Length)
                {
                    throw new ArgumentException($"Invalid data length ({dataLength}) for deserialization!");
                }

                // Returns to the start of the body explicitly so the buffer read does not depend
                // on where ReadInt32 left the stream.
                stream.Seek(dataOffset, SeekOrigin.Begin);
                byte[] dataBuffer = new byte[dataLength];
                reader.Read(dataBuffer, 0, dataLength);

                // The checksum is computed over all dataLength bytes, including the trailing
                // stored checksum, and the frame is accepted only when the resulting number is
                // zero.
                Crc16Ccitt crcCalculator = new Crc16Ccitt();
                crcCalculator.ComputeHash(dataBuffer);
                if (crcCalculator.ToNumber() != 0)
                {
                    throw new ArgumentException("Data stream has a CRC error!");
                }

                // The checksum pass consumed the body, so the stream is rewound to re-read the
                // header with the reader.
                stream.Seek(dataOffset, SeekOrigin.Begin);

                (string name, byte version) header = (reader.ReadString(), reader.ReadByte());
                // Both the name and the version must match; a correct name with version 3, for
                // example, still throws and lists the accepted versions in the message.
                if (header.name != name || !deserializedVersions.Contains(header.version))
                {
                    throw new ArgumentException($"Data is from an unknown serializer! Name: '{header.name}', " +
                                                $"version: '{header.version}' " +
                                                $"(My name: '{name}', " +
                                                $"supported versions: '{string.Join(", ", deserializedVersions)}')");
                }

                // Remembers the offset just past the header; signature verification moves the
                // stream, and the bag tree must be read from here afterwards.
                long position = stream.Position;

                // Elliptic curve
                if (header.version == version2)
                {
                    // The raw public key is treated as X followed by Y, each as an unsigned
                    // big-endian integer of equal length.
                    byte[] rawKeyContainer = verificationKeyStore.GetPublicKey();
                    // Halves the key length, so a 64-byte key gives octet 32, with X in bytes 0 to
                    // 31 and Y in bytes 32 to 63; an odd trailing byte would be ignored.
                    int octet = rawKeyContainer.Length >> 1; // NOLINT(RCS1018)

                    byte[] octetBeginning = new byte[octet];
                    byte[] octetEnd = new byte[octet];
                    Buffer.BlockCopy(rawKeyContainer, 0, octetBeginning, 0, octet);
                    Buffer.BlockCopy(rawKeyContainer, octet, octetEnd, 0, octet);

                    // The curve and its domain parameters are fixed here, so the key store must
                    // supply a point on P-256 for CreatePoint and verification to succeed.
                    X9ECParameters ecParameters = NistNamedCurves.GetByName("P-256");

                    ECDomainParameters dompt = new ECDomainParameters(
                        ecParameters.Curve,
                        ecParameters.G,
                        ecParameters.N,
                        ecParameters.H,
                        ecParameters.GetSeed());

                    // BigInteger(1, bytes) forces a positive sign, so a leading byte of 0x80 or
                    // higher is still read as a large positive coordinate.
                    ECPublicKeyParameters pubkparams =
                        new ECPublicKeyParameters(
                            ecParameters.Curve.CreatePoint(
                                new BigInteger(1, octetBeginning),
                                new BigInteger(1, octetEnd)),
                            dompt);

                    // Payload
                    int payloadByteCount = dataLength - crcCalculator.Hash.Length - (64);
                    // The signed payload is the body minus the trailing checksum and the 64
                    // signature bytes; with a two-byte hash, dataLength 200 gives 200 - 2 - 64 =
                    // 134 payload bytes.
                    byte[] payload = new byte[payloadByteCount];

                    // Signature
                    byte[] ecSignature = new byte[64];

                    // Do fill
                    stream.Seek(dataOffset, SeekOrigin.Begin);

                    // Reading starts again at the body start, so the signed bytes cover the name
                    // and version header as well as the bag tree, and the signature is expected
                    // directly after them.
                    reader.Read(payload, 0, payload.Length);
                    // The 64 raw signature bytes are r followed by s, 32 bytes each, matching the
                    // split below.
                    reader.Read(ecSignature, 0, 64); // NOLINT(RCS1015)

                    // The signer hashes the payload with SHA-512 and then checks it with ECDSA;
                    // false in Init selects verification with the public key rather than signing.
                    ISigner signer = SignerUtilities.GetSigner("SHA512WITHECDSA");
                    signer.Init(false, pubkparams);
                    signer.BlockUpdate(payload, 0, payload.Length);

                    // The verifier expects a DER SEQUENCE of two INTEGERs, so the raw r and s
                    // halves are turned into positive integers and wrapped in that encoding before
                    // verification.
                    byte[] dersignature = new DerSequence(
                        new DerInteger(new BigInteger(1, ecSignature.Take(32).ToArray())),
                        new DerInteger(new BigInteger(1, ecSignature.Skip(32).ToArray()))).GetDerEncoded();

                    // Any failed verification aborts the whole deserialization; no partial bag is
                    // returned.
                    if (!signer.VerifySignature(dersignature))
                        throw new ArgumentException("Data stream cannot be verified!");
                }

                // Return to position after serializer signature
                stream.Seek(position, SeekOrigin.Begin);

                // Version 1 and version 2 trees differ in field widths, so the header version
                // picks the reader; any version other than 1 reaching this line is 2 because of
                // the earlier check.
                return header.version == version1 ? ReadDataBagV1(reader) : ReadDataBag(reader);
            }
        }

        /// <summary>
        /// Reads a data bag from the input reader.
        /// </summary>
        /// <param name="reader">Stream reader.</param>
        /// <returns>Deserialized data bag.</returns>
        private static SerializableDataBag ReadDataBagV1(BinaryReader reader)
        {
            // Version 1 bag header is three Int16 values: id, public id and bag version, read in
            // that order.
            short id = reader.ReadInt16();
            short publicId = reader.ReadInt16();
            short version = reader.ReadInt16();
            // A version 1 serializer only ever produced bag version 1, so any other value means
            // the stream is misaligned or corrupt, and reading stops.
            if (version != 1)
            {
                throw new ArgumentException(
                    $"Unexpected data group version ({version}), originating from a version 1 serializer.");
            }

            // The bag version is stored as 1 directly, since the Int16 has just been checked to
            // equal 1.
            SerializableDataBag root = new SerializableDataBag(id, publicId, 1);

            // Primitives come before the child count in the stream, so this call must run before
            // the ushort below is read.
            ReadPrimitivesV1(reader, root);

            // Children follow as complete nested bags, each read depth-first by recursion, so call
            // depth grows with the tree depth, not with the number of bags.
            ushort childrenCount = reader.ReadUInt16();
            for (ushort i = 0; i < childrenCount; i++)
            {
                root.Children.Add(ReadDataBagV1(reader));
            }

            return root;
        }

        /// <summary>
        /// Reads all primitives from the input reader and adds them to the target data bag.
        /// </summary>
        /// <param name="reader">Input reader.</param>
        /// <param name="target">Target data bag.</param>
        private static void ReadPrimitivesV1(BinaryReader reader, SerializableDataBag target)
        {
            // A ushort count of 0 leaves the bag without primitives and reads nothing more here.
            ushort primitiveCount = reader.ReadUInt16();

            for (ushort i = 0; i < primitiveCount; i++)
            {
                ushort key = reader.ReadUInt16();
                // Version 1 primitives have no version byte, so each one is added with version 1
                // below.
                byte typeCode = reader.ReadByte();

                // The value bytes that follow depend on typeCode, and for arrays include their own
                // length and element code.
                ReadValueAndAddPrimitive(reader, key, typeCode, 1, target);
            }
        }

        /// <summary>
        /// Reads a data bag from the input reader.
        /// </summary>
        /// <param name="reader">Stream reader.</param>
        /// <returns>Deserialized data bag.</returns>
        private static SerializableDataBag ReadDataBag(BinaryReader reader)
        {
            // Version 2 bag header is Int16 id, Int16 public id and a single version byte; unlike
            // version 1, the bag version is taken as read without range checks.
            short id = reader.ReadInt16();
            short publicId = reader.ReadInt16();
            byte version = reader.ReadByte();

            SerializableDataBag root = new SerializableDataBag(id, publicId, version);
            // As in version 1, primitives precede the ushort child count.
            ReadPrimitives(reader, root);

            ushort childrenCount = reader.ReadUInt16();
            for (ushort i = 0; i < childrenCount; i++)
            {
                root.Children.Add(ReadDataBag(reader));
            }

            return root;
        }

        /// <summary>
        /// Reads all primitives from the input reader and adds them to the target data bag.
        /// </summary>
        /// <param name="reader">Input reader.</param>
        /// <param name="target">Target data bag.</param>
        private static void ReadPrimitives(BinaryReader reader, SerializableDataBag target)
        {
            // Each entry is a ushort key, a type code byte and a version byte, followed by the
            // value itself.
            ushort primitiveCount = reader.ReadUInt16();

            for (ushort i = 0; i < primitiveCount; i++)
            {
                ushort key = reader.ReadUInt16();
                byte typeCode = reader.ReadByte();
                // The per-primitive version byte is what lets version 2 store versions other than
                // 1, which the version 1 reader cannot.
                byte version = reader.ReadByte();

                // Arrays receive this same version byte, which DeserializeArray passes on to
                // AddArray.
                ReadValueAndAddPrimitive(reader, key, typeCode, version, target);
            }
        }

        /// <summary>
        /// Reads a value from the supplied reader and adds it as a primitive to the supplied target bag.
        /// </summary>
        /// <param name="reader">Stream reader.</param>
        /// <param name="key">Primitive key.</param>
        /// <param name="typeCode">Primitive type code.</param>
        /// <param name="version">Primitive version.</param>
        /// <param name="target">Target data bag.</param>
        private static void ReadValueAndAddPrimitive(BinaryReader reader, ushort key, byte typeCode, byte version, SerializableDataBag target)
        {
            // Each case reads exactly the fixed width of its type with BinaryReader, so an unknown
            // or wrong code desynchronizes every later field, which is why unknown codes throw
            // instead of being skipped.
            switch (typeCode)
            {
                // After the Array code and its version, the stream holds the element count and
                // element code, which DeserializeArray reads itself.
                case TypeCode.Array:
                    DeserializeArray(reader, key, version, target);
                    break;

                case TypeCode.Boolean:
                    target.AddValue(key, reader.ReadBoolean(), version);
                    break;

                case TypeCode.SByte:
                    target.AddValue(key, reader.ReadSByte(), version);
                    break;

                case TypeCode.Byte:
                    target.AddValue(key, reader.ReadByte(), version);
                    break;

                case TypeCode.Int16:
                    target.AddValue(key, reader.ReadInt16(), version);
                    break;

                case TypeCode.UInt16:
                    target.AddValue(key, reader.ReadUInt16(), version);
                    break;

                case TypeCode.Int32:
                    target.AddValue(key, reader.ReadInt32(), version);
                    break;

                case TypeCode.UInt32:
                    target.AddValue(key, reader.ReadUInt32(), version);
                    break;

                case TypeCode.Int64:
                    target.AddValue(key, reader.ReadInt64(), version);
                    break;

                case TypeCode.UInt64:
                    target.AddValue(key, reader.ReadUInt64(), version);
                    break;

                case TypeCode.Single:
                    target.AddValue(key, reader.ReadSingle(), version);
                    break;

                case TypeCode.Double:
                    target.AddValue(key, reader.ReadDouble(), version);
                    break;

                // Strings are read in BinaryReader's length-prefixed form and go through AddString
                // instead of AddValue.
                case TypeCode.String:
                    target.AddString(key, reader.ReadString(), version);
                    break;

                default:
                    throw new ArgumentException($"Unexpected primitive type: {typeCode}");
            }
        }

        /// <summary>
        /// Deserializes an array from the supplied stream reader and adds it as a primitive to the supplied target bag. The stream reader is
        /// required to be positioned immediately after the value length, the array element type code, and the version.
        /// </summary>
        /// <param name="reader">Stream reader.</param>
        /// <param name="key">Array key.</param>
        /// <param name="version">Array version.</param>
        /// <param name="target">Target data bag.</param>
        private static void DeserializeArray(BinaryReader reader, ushort key, byte version, SerializableDataBag target)
        {
            // The element count is a signed Int32; a negative value makes Array.CreateInstance
            // throw before any element is read.
            int length = reader.ReadInt32();
            byte arrayType = reader.ReadByte();
            // A code missing from codeToType throws KeyNotFoundException here, before the switch;
            // code Array passes the lookup but reaches the default case, so nested arrays are
            // rejected.
            Type elementType = codeToType[arrayType];
            // The array is created with the exact element type, so the typed casts in the lambdas
            // below, such as (bool[])array, succeed.
            Array array = Array.CreateInstance(elementType, length);

            // The switch picks both the element reader and the typed AddArray call once, and the
            // loop below then reads length elements with no further dispatch.
            Action<BinaryReader, int> readIntoArray;
            Action<SerializableDataBag> addArrayToBag;

            switch (arrayType)
            {
                case TypeCode.Boolean:
                    // Each lambda captures array, key and version, so reading and adding both act
                    // on the same instance created above.
                    readIntoArray = (br, i) => array.SetValue(br.ReadBoolean(), i);
                    addArrayToBag = sdb => sdb.AddArray(key, (bool[])array, version);
                    break;

                case TypeCode.SByte:
                    readIntoArray = (br, i) => array.SetValue(br.ReadSByte(), i);
                    addArrayToBag = sdb => sdb.AddArray(key, (sbyte[])array, version);
                    break;

                case TypeCode.Byte:
                    readIntoArray = (br, i) => array.SetValue(br.ReadByte(), i);
                    addArrayToBag = sdb => sdb.AddArray(key, (byte[])array, version);
                    break;

                case TypeCode.Int16:
                    readIntoArray = (br, i) => array.SetValue(br.ReadInt16(), i);
                    addArrayToBag = sdb => sdb.AddArray(key, (short[])array, version);
                    break;

                case TypeCode.UInt16:
                    readIntoArray = (br, i) => array.SetValue(br.ReadUInt16(), i);
                    addArrayToBag = sdb => sdb.AddArray(key, (ushort[])array, version);
                    break;

                case TypeCode.Int32:
                    readIntoArray = (br, i) => array.SetValue(br.ReadInt32(), i);
                    addArrayToBag = sdb => sdb.AddArray(key, (int[])array, version);
                    break;

                case TypeCode.UInt32:
                    readIntoArray = (br, i) => array.SetValue(br.ReadUInt32(), i);
                    addArrayToBag = sdb => sdb.AddArray(key, (uint[])array, version);
                    break;

                case TypeCode.Int64:
                    readIntoArray = (br, i) => array.SetValue(br.ReadInt64(), i);
                    addArrayToBag = sdb => sdb.AddArray(key, (long[])array, version);
                    break;

                case TypeCode.UInt64:
                    readIntoArray = (br, i) => array.SetValue(br.ReadUInt64(), i);
                    addArrayToBag = sdb => sdb.AddArray(key, (ulong[])array, version);
                    break;

                case TypeCode.Single:
                    readIntoArray = (br, i) => array.SetValue(br.ReadSingle(), i);
                    addArrayToBag = sdb => sdb.AddArray(key, (float[])array, version);
                    break;

                case TypeCode.Double:
                    readIntoArray = (br, i) => array.SetValue(br.ReadDouble(), i);
                    addArrayToBag = sdb => sdb.AddArray(key, (double[])array, version);
                    break;

                case TypeCode.String:
                    readIntoArray = (br, i) => array.SetValue(br.ReadString(), i);
                    addArrayToBag = sdb => sdb.AddArray(key, (string[])array, version);
                    break;

                default:
                    throw new ArgumentException($"Unexpected primitive type: {arrayType}");
            }

            // Elements are stored back to back with no per-element codes, so exactly length values
            // of the chosen type are consumed.
            for (int i = 0; i < length; i++)
            {
                readIntoArray(reader, i);
            }

            // The bag receives the array only after every element has been read, so a short stream
            // throws before anything is added for this key.
            addArrayToBag(target);
        }

        /// <summary>
        /// Maps each on-wire code to its .NET type, and DeserializeArray uses it to create arrays
        /// of the right element type.
        /// </summary>
        private static readonly Dictionary<byte, Type> codeToType = new Dictionary<byte, Type>
        {
            { TypeCode.Array, typeof(Array) },
            { TypeCode.Boolean, typeof(bool) },
            { TypeCode.SByte, typeof(sbyte) },
            { TypeCode.Byte, typeof(byte) },
            { TypeCode.Int16, typeof(short) },
            { TypeCode.UInt16, typeof(ushort) },
            { TypeCode.Int32, typeof(int) },
            { TypeCode.UInt32, typeof(uint) },
            { TypeCode.Int64, typeof(long) },
            { TypeCode.UInt64, typeof(ulong) },
            { TypeCode.Single, typeof(float) },
            { TypeCode.Double, typeof(double) },
            { TypeCode.String, typeof(string) }
        };

        private static readonly Dictionary<Type, byte> typeToCode = codeToType.ToDictionary(
            x => x.Value,
            x => x.Key);

        /// <summary>
        /// Writes a primitive to the output stream.
        /// </summary>
        /// <param name="writer">Output stream writer.</param>
        /// <param name="p">Primitive to write.</param>
        private static void Write(this BinaryWriter writer, Primitive p)
        {
            Type type = p.Value.GetType();
            if (type.IsArray)
            {
                byte typeCode = TypeCode.Array;
                writer.Write(typeCode);
                writer.Write(p.Version);

                Array array = (Array)p.Value;
                writer.Write(array.Length);
                typeCode = typeToCode[type.GetElementType()];
                writer.Write(typeCode);

                for (int i = 0; i < array.Length; i++)
                {
                    writer.WriteAtomicValue(typeCode, array.GetValue(i));
                }
            }
            else
            {
                byte typeCode = typeToCode[type];
                writer.Write(typeCode);
                writer.Write(p.Version);
                writer.WriteAtomicValue(typeCode, p.Value);
            }
        }

        /// <summary>
        /// Writes an atomic value to the output stream. This can also be the element inside an array.
        /// </summary>
        /// <param name="writer">Output war writer.</param>
        /// <param name="typeCode">Value type code.</param>
        /// <param name="value">Value to write.</param>
        private static void WriteAtomicValue(this BinaryWriter writer, byte typeCode, object value)
        {
            switch (typeCode)
            {
                case TypeCode.Boolean:
                    writer.Write((bool)value);
                    break;

                case TypeCode.SByte:
                    writer.Write((sbyte)value);
                    break;

                case TypeCode.Byte:
                    writer.Write((byte)value);
                    break;

                case TypeCode.Int16:
                    writer.Write((short)value);
                    break;

                case TypeCode.UInt16:
                    writer.Write((ushort)value);
                    break;

                case TypeCode.Int32:
                    writer.Write((int)value);
                    break;

                case TypeCode.UInt32:
                    writer.Write((uint)value);
                    break;

                case TypeCode.Int64:
                    writer.Write((long)value);
                    break;

                case TypeCode.UInt64:
                    writer.Write((ulong)value);
                    break;

                case TypeCode.Single:
                    writer.Write((float)value);
                    break;

                case TypeCode.Double:
                    writer.Write((double)value);
                    break;

                case TypeCode.String:
                    writer.Write((string)value);
                    break;

                default:
                    throw new ArgumentException($"Unexpected primitive type: {typeCode}");
            }
        }

        /// <summary>
        /// Contains codes for various .NET types.
        /// </summary>
        private static class TypeCode
        {
            /// <summary>
            /// These byte values appear in the stream before each primitive and array element type;
            /// changing any of them makes existing frames decode with the wrong widths.
            /// </summary>
            public const byte Array = 1;
            public const byte Boolean = 3;
            public const byte SByte = 5;
            public const byte Byte = 6;
            public const byte Int16 = 7;
            public const byte UInt16 = 8;
            public const byte Int32 = 9;
            public const byte UInt32 = 10;
            public const byte Int64 = 11;
            public const byte UInt64 = 12;
            public const byte Single = 13;
            public const byte Double = 14;
            public const byte String = 18;
        }
    }
}
