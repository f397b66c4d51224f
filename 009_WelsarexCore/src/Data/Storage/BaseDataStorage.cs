/*
 * Serializes objects with DataContractSerializer, optionally compressed and encrypted. StoreObject
 * writes a one-byte marker telling which transforms follow, then wraps the output in the crypto
 * stream and then the package stream; GetDataStream reads the marker and undoes them in reverse
 * order into memory buffers. The transforms, the hash function and the open step come from virtual
 * factories that subclasses override, and the factory results are created on first use and kept.
 * Info packets skip marker and transforms so they can be read back raw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;

namespace Welsarex.Core.Data.Storage
{
    public abstract class BaseDataStorage : IDisposable
    {
        public delegate Stream CryptoStreamCreator(Stream inputStream, CryptoStreamOption option);
        public delegate Stream PackageStreamCreator(Stream inputStream, PackageStreamOption option);
        public delegate int ByteArrayHashCalculator(byte[] data);

        #region Define cache types for serializers

        /// <summary>
        /// Cache key pairing the serialized type with the concrete storage class; the hash uses
        /// only the first type, which stays consistent with Equals.
        /// </summary>
        private class DoubleTypeKey
        {
            public Type Type1 { get; set; }
            public Type Type2 { get; set; }
            public override bool Equals(object obj)
            {
                var k = obj as DoubleTypeKey;
                if (k != null)
                {
                    return this.Type1 == k.Type1 &&
                        this.Type2 == k.Type2;
                }
                else
                {
                    return false;
                }
            }

            public override int GetHashCode()
            {
                return Type1 == null ? 0 : Type1.GetHashCode();
            }
        }

        /// <summary>
        /// Shared by all instances; because the storage class is part of the key, each subclass
        /// gets serializers built from its own extra types.
        /// </summary>
        private static readonly Dictionary<DoubleTypeKey, DataContractSerializer> serializerCache =
            new Dictionary<DoubleTypeKey, DataContractSerializer>();

        #endregion

        private CryptoStreamCreator cryptoStreamCreator;
        private PackageStreamCreator packageStreamCreator;
        private ByteArrayHashCalculator byteArrayHashCalculator;

        #region Construction

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Properties

        private Type[] extraTypes = new Type[0];

        public BaseDataStorage()
        { }

        ~BaseDataStorage()
        {
            Dispose(false);
        }

        public string Location { get; private set; }

        public bool ReadOnly { get; private set; }

        /// <summary>
        /// Read when a serializer is first built for a type, so a change after that does not reach
        /// the cached serializer for that type and storage class.
        /// </summary>
        public Type[] ExtraTypes { get { return extraTypes; } set { extraTypes = value; } }

        public IDataInformationProvider DataInfoProvider { get; set; }

        public bool Pack { get; set; }

        public bool Encrypt { get; set; }

        /// <summary>
        /// Built once on first access through the virtual factory and reused afterwards, as are the
        /// two properties below.
        /// </summary>
        protected CryptoStreamCreator CryptoStreamProducer
        {
            get { return cryptoStreamCreator ?? (cryptoStreamCreator = CreateCryptoStream()); }
        }

        protected PackageStreamCreator PackageStreamProducer
        {
            get { return packageStreamCreator ?? (packageStreamCreator = CreatePackageStream()); }
        }

        protected ByteArrayHashCalculator ByteArrayHashValueProducer
        {
            get { return byteArrayHashCalculator ?? (byteArrayHashCalculator = CreateByteArrayHashCalculator()); }
        }

        #endregion

        #region Serialize

        /// <summary>
        /// Goes through StoreObject, so the bytes carry the same marker and transforms as stored
        /// data and Deserialize reverses them.
        /// </summary>
        public byte[] Serialize<T>(T data) where T : ISerializableObject
        {
            using (var ms = new MemoryStream())
            {
                StoreObject(ms, data);
                return ms.ToArray();
            }
        }

        public T Deserialize<T>(byte[] data) where T : ISerializableObject
        {
            return LoadObject<T>(data);
        }

        protected int CalculateHash(byte[] data)
        {
            return ByteArrayHashValueProducer(data);
        }

        protected Stream GetDataStream(Type t, Stream fs)
        {
            try
            {
                // A stream that cannot seek is returned unchanged with no marker read, since the
                // non-marker case needs to step back one byte.
                if (fs.CanSeek)
                {
                    var sign = (char)fs.ReadByte();
                    // '?' means encrypted only, '-' packed only and '!' both; any other byte is
                    // not a marker and is put back by the seek.
                    var cryptoStarted = sign == '?' || sign == '!';
                    var packageStarted = sign == '-' || sign == '!';

                    if ((!cryptoStarted) && (!packageStarted))
                    {
                        fs.Seek(-1, SeekOrigin.Current);
                    }
                    // Decryption runs before decompression, reversing StoreObject where
                    // compression sits inside encryption; for '!' the input is decrypted into one
                    // buffer and that buffer is decompressed into another.
                    if (cryptoStarted)
                    {
                        var mStream = new MemoryStream();
                        using (var bStream = CryptoStreamProducer(fs, CryptoStreamOption.Read))
                        {
                            bStream.CopyTo(mStream);
                        }
                        mStream.Seek(0, SeekOrigin.Begin);
                        fs = mStream;
                    }
                    if (packageStarted)
                    {
                        var mStream = new MemoryStream();
                        using (var bStream = PackageStreamProducer(fs, PackageStreamOption.Decompress))
                        {
                            bStream.CopyTo(mStream);
                        }
                        mStream.Seek(0, SeekOrigin.Begin);
                        fs = mStream;
                    }
                }
                return fs;
            }
            catch (Exception) { throw; }
        }

        protected T LoadObject<T>(Stream fs)
        {
            try
            {
                // Disposes the stream GetDataStream returned, which is the caller's own stream
                // when no marker was found.
                using (var stream = GetDataStream(typeof(T), fs))
                {
                    return (T)GetSerializer(typeof(T)).ReadObject(stream);
                }
            }
            catch (Exception) { throw; }
        }

        protected byte[] LoadObjectData(Type t, Stream fs)
        {
            try
            {
                using (var stream = GetDataStream(t, fs))
                {
                    var mStream = new MemoryStream();
                    stream.CopyTo(mStream);
                    return mStream.ToArray();
                }
            }
            catch (Exception) { throw; }
        }

        protected T LoadObject<T>(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data))
            {
                return LoadObject<T>(ms);
            }
        }

        /// <summary>
        /// Loads information object from data stream.
        /// The stream should be RAW, otherwise the method will raise an appropriate exception
        /// </summary>
        /// <param name="fs">Data stream</param>
        /// <returns>Information values</returns>
        protected IDataInformation LoadInfoObject(Stream fs)
        {
            // Reads without GetDataStream, since info packets are stored with no marker; a result
            // that is not an IDataInformation comes back as null.
            return GetSerializer(typeof(InfoData)).ReadObject(fs) as IDataInformation;
        }

        /// <summary>
        /// Loads information object from data array.
        /// </summary>
        /// <param name="data">Data array</param>
        /// <returns>Information values</returns>
        protected IDataInformation LoadInfoObject(byte[] data)
        {
            using (var ms = new MemoryStream(data))
            {
                return LoadInfoObject(ms);
            }
        }

        protected void StoreObject<T>(Stream fs, T data)
        {
            Stream packageStream = null;
            Stream cryptoStream = null;

            if ((data as InfoData) == null) //Info packets should always be RAW
            {
                //Order of packing and encrypting matters when reading data
                if (Encrypt && Pack)
                {
                    fs.WriteByte((byte)'!');
                }
                else if (Encrypt)
                {
                    fs.WriteByte((byte)'?');
                }
                else if (Pack)
                {
                    fs.WriteByte((byte)'-');
                }

                // Encryption wraps the output first and compression wraps that, so bytes are
                // compressed, then encrypted.
                if (Encrypt)
                {
                    fs = cryptoStream = CryptoStreamProducer(fs, CryptoStreamOption.Write);
                }
                if (Pack)
                {
                    fs = packageStream = PackageStreamProducer(fs, PackageStreamOption.Compress);
                }
            }

            GetSerializer(typeof(T)).WriteObject(fs, data);

            // The package stream is disposed first so its final compressed block passes through
            // the crypto stream before that is closed. With the default crypto factory the write
            // stream is the caller's own stream, so disposing it closes the caller's stream.
            if (packageStream != null) packageStream.Dispose();
            if (cryptoStream != null) cryptoStream.Dispose();
        }

        protected InfoData CreateInfoData<T>(Guid id, T data)
        {
            var bag = new PropertyBag();
            if (data is IDataInformation)
            {
                //If object is self-conscious about it's querying abilities do that first
                bag.AddRange(((IDataInformation)data).InformationValues);
            }
            // Provider values are added after the object's own, so both sets end up in the bag.
            if (DataInfoProvider != null)
            {
                bag.AddRange(DataInfoProvider.GetInformationValues(data));
            }
            return new InfoData(id, bag);
        }

        protected DataContractSerializer GetSerializer(Type type)
        {
            DataContractSerializer s;
            var key = new DoubleTypeKey { Type1 = type, Type2 = GetType() };
            if (!serializerCache.TryGetValue(key, out s))
            {
                serializerCache[key] = s = new DataContractSerializer(type, GetExtraTypes());
            }
            return s;
        }

        #endregion

        #region Component

        /// <summary>
        /// Location and ReadOnly change only when a location is passed, so Open() with no arguments
        /// reopens with the earlier settings.
        /// </summary>
        public bool Open(string location = null, bool readOnly = false)
        {
            if (location != null)
            {
                Location = location;
                ReadOnly = readOnly;
            }
            return OnOpen();
        }

        protected virtual Type[] GetExtraTypes()
        {
            return extraTypes;
        }

        protected virtual bool OnOpen()
        {
            return true;
        }

        protected virtual void Dispose(bool disposing)
        { }

        #endregion

        protected virtual CryptoStreamCreator CreateCryptoStream()
        {
            // No encryption by default: reading copies the rest of the input, writing goes straight
            // to the output (a copy there would swallow the written data).
            return (stream, option) => option == CryptoStreamOption.Read ? new DropThroughPipeStream(stream) : stream;
        }

        protected virtual PackageStreamCreator CreatePackageStream()
        {
            // The GZipStream is created without the leave-open flag, so disposing it also disposes
            // the stream it wraps.
            return (inStream, option) => new GZipStream(inStream, (option == PackageStreamOption.Compress) ?
                CompressionMode.Compress : CompressionMode.Decompress);
        }

        protected virtual ByteArrayHashCalculator CreateByteArrayHashCalculator()
        {
            return data =>
            {
                // A null array throws; an empty array skips the loop and still passes through the
                // final mixing steps, returning the mixed starting value.
                if (data == null)
                {
                    throw new ArgumentNullException("It is not possible to calculate hash value of an empty byte array.");
                }

                const int pI = -2128831035;
                unchecked
                {
                    var hash32 = pI;
                    for (int i = 0; i < data.Length; i++)
                    {
                        // Each byte is xored into the running value, which is then multiplied;
                        // unchecked lets the product wrap instead of throwing.
                        hash32 = (hash32 ^ data[i]) * 16777619;
                    }
                    // Final shift steps mix the accumulated value further; >> on an int is an
                    // arithmetic shift, so the sign bit is copied into the vacated bits.
                    hash32 = hash32 + (hash32 << 13);
                    hash32 = hash32 ^ (hash32 >> 7);
                    hash32 = hash32 + (hash32 << 3);
                    hash32 = hash32 ^ (hash32 >> 17);
                    hash32 = hash32 + (hash32 << 5);

                    return hash32;
                }
            };
        }

        #region Utility

        /// <summary>
        /// This pipe is not actually a pipe. It is just a memory stream holding a copy of the input stream.
        /// </summary>
        private class DropThroughPipeStream : MemoryStream
        {
            /// <summary>
            /// Initial capacity of the copy buffer; the stream grows past it as needed.
            /// </summary>
            private const int BufferSize = 32768;

            public DropThroughPipeStream(Stream inputStream) : base(BufferSize)
            {
                inputStream.CopyTo(this);
                // Rewound so the copy can be read from its start.
                Position = 0;
            }
        }

        #endregion

        /// <summary>
        /// Info record pairing an identity with its property bag, written raw by StoreObject and
        /// read back by LoadInfoObject.
        /// </summary>
        public class InfoData : IDataInformation, IIdentity
        {
            public PropertyBag InformationValues { get; set; }

            public Guid Identity { get; set; }

            public InfoData()
            { }

            public InfoData(Guid id, PropertyBag values)
            {
                Identity = id;
                InformationValues = values;
            }
        }
    }
}
