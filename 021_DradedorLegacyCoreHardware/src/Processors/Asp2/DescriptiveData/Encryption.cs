/*
 * Turns single strings, doubles, floats and bytes, and arrays of primitive types, into encrypted
 * byte arrays and back, with a key and IV taken from the injected IKeyStore. Each public method
 * only supplies a BinaryWriter or BinaryReader step. The private Encrypt serializes into a memory
 * stream and hands the bytes to Aes.Encrypt, and the private Decrypt runs Aes.Decrypt before
 * reading. Scalars carry no type marker, so a value must be decrypted with the method matching the
 * type it was encrypted as, and the key store must return the same key and IV on both sides.
 */
using System;
using System.IO;
using Dradedor.Legacy.Core.Utility.Common.Crypto;

namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData
{
    /// <summary>
    /// Encrypts and decrypts data with aes encryption based on some shared key store
    /// </summary>
    public class Encryption
    {
        /// <summary>
        /// Asked for the key and IV on every call rather than cached, so whatever it returns at
        /// that moment is used.
        /// </summary>
        private readonly IKeyStore encryptionKeyStore;

        public Encryption(IKeyStore encryptionKeyStore)
        {
            this.encryptionKeyStore = encryptionKeyStore;
        }

        public byte[] Encrypt(string value)
        {
            // BinaryWriter stores the string as a length prefix followed by UTF-8 bytes, which
            // DecryptString reads back with ReadString.
            return Encrypt((bw, s) => bw.Write(s), value);
        }

        public byte[] Encrypt(double value)
        {
            return Encrypt((bw, d) => bw.Write(d), value);
        }

        /// <summary>
        /// Writes the 4-byte float, so it must be read with DecryptFloat, not DecryptDouble, which
        /// expects 8 bytes.
        /// </summary>
        public byte[] Encrypt(float value)
        {
            return Encrypt((bw, d) => bw.Write(d), value);
        }

        public byte[] Encrypt(byte value)
        {
            return Encrypt((bw, b) => bw.Write(b), value);
        }

        /// <summary>
        /// Lays out the plaintext as an Int32 count, one byte holding T's TypeCode, then each
        /// element. For example, new short[] { 1, 2 } gives 4 + 1 + 2 × 2 = 9 bytes before
        /// encryption.
        /// </summary>
        public byte[] Encrypt<T>(T[] value)
        {
            return Encrypt((bw, array) => 
            {
                bw.Write(array.Length);

                // The code comes from T, not from the elements' runtime types, and it is what
                // DecryptArray later uses to pick its reader.
                var typeCode = Type.GetTypeCode(typeof(T));
                
                bw.Write((byte)typeCode);

                for (int i = 0; i < array.Length; i++)
                {
                    switch (typeCode)
                    {
                        case TypeCode.Boolean:
                            bw.Write((bool)array.GetValue(i));
                            break;
                        case TypeCode.Byte:
                            bw.Write((byte)array.GetValue(i));
                            break;
                        case TypeCode.Double:
                            bw.Write((double)array.GetValue(i));
                            break;
                        case TypeCode.Int16:
                            bw.Write((Int16)array.GetValue(i));
                            break;
                        case TypeCode.Int32:
                            bw.Write((Int32)array.GetValue(i));
                            break;
                        case TypeCode.Int64:
                            bw.Write((Int64)array.GetValue(i));
                            break;
                        case TypeCode.SByte:
                            bw.Write((sbyte)array.GetValue(i));
                            break;
                        case TypeCode.Single:
                            bw.Write((float)array.GetValue(i));
                            break;
                        case TypeCode.String:
                            bw.Write((string)array.GetValue(i));
                            break;
                        case TypeCode.UInt16:
                            bw.Write((UInt16)array.GetValue(i));
                            break;
                        case TypeCode.UInt32:
                            bw.Write((UInt32)array.GetValue(i));
                            break;
                        case TypeCode.UInt64:
                            bw.Write((UInt64)array.GetValue(i));
                            break;
                        // Char, Decimal, DateTime and other unlisted codes throw. The switch is
                        // only reached inside the loop, so an empty array of such a type does not
                        // throw here.
                        default:
                            throw new InvalidOperationException(string.Format("Array of type {0} cannot be encrypted.", array.GetType().GetElementType()));
                    }
                }

            }, value);
        }

        public string DecryptString(byte[] encryptedData)
        {
            return Decrypt(br => br.ReadString(), encryptedData);
        }

        public double DecryptDouble(byte[] encryptedData)
        {
            return Decrypt(br => br.ReadDouble(), encryptedData);
        }

        public float DecryptFloat(byte[] encryptedData)
        {
            return Decrypt(br => br.ReadSingle(), encryptedData);
        }

        public byte DecryptByte(byte[] encryptedData)
        {
            return Decrypt(br => br.ReadByte(), encryptedData);
        }

        public T[] DecryptArray<T>(byte[] encryptedData)
        {
            return Decrypt(br =>
                {
                    // Count and type code are read from the data, and T is never compared with
                    // that code; values are placed with Array.SetValue.
                    var length = br.ReadInt32();
                    var typeCode = (TypeCode)br.ReadByte();

                    var array = new T[length];

                    Action<int> readAndSet;
                    switch (typeCode)
                    {
                        case TypeCode.Boolean:
                            readAndSet = i => array.SetValue(br.ReadBoolean(), i);
                            break;
                        case TypeCode.Byte:
                            readAndSet = i => array.SetValue(br.ReadByte(), i);
                            break;
                        case TypeCode.Double:
                            readAndSet = i => array.SetValue(br.ReadDouble(), i);
                            break;
                        case TypeCode.Int16:
                            readAndSet = i => array.SetValue(br.ReadInt16(), i);
                            break;
                        case TypeCode.Int32:
                            readAndSet = i => array.SetValue(br.ReadInt32(), i);
                            break;
                        case TypeCode.Int64:
                            readAndSet = i => array.SetValue(br.ReadInt64(), i);
                            break;
                        case TypeCode.SByte:
                            readAndSet = i => array.SetValue(br.ReadSByte(), i);
                            break;
                        case TypeCode.Single:
                            readAndSet = i => array.SetValue(br.ReadSingle(), i);
                            break;
                        case TypeCode.String:
                            readAndSet = i => array.SetValue(br.ReadString(), i);
                            break;
                        case TypeCode.UInt16:
                            readAndSet = i => array.SetValue(br.ReadUInt16(), i);
                            break;
                        case TypeCode.UInt32:
                            readAndSet = i => array.SetValue(br.ReadUInt32(), i);
                            break;
                        case TypeCode.UInt64:
                            readAndSet = i => array.SetValue(br.ReadUInt64(), i);
                            break;
                        // The switch runs before the loop, so an unlisted code throws even when
                        // the count is zero.
                        default:
                            throw new InvalidOperationException(string.Format("Array of 'typeCode:{0}' cannot be decrypted.", typeCode));
                    }
                    
                    // Elements are read in order; if the data ends early, BinaryReader throws
                    // EndOfStreamException.
                    for (int i = 0; i < length; i++)
                    {
                        readAndSet(i);
                    }

                    return array;
                }, encryptedData);
        }

        //Abstracted operations

        private byte[] Encrypt<T>(Action<BinaryWriter, T> serialize, T value)
        {
            // The plaintext is taken with ToArray while the writer is still open, and both streams
            // are disposed only after Aes.Encrypt returns.
            using (var ms = new MemoryStream())
            {
                using (var bw = new BinaryWriter(ms))
                {
                    serialize(bw, value);
                    return Aes.Encrypt(ms.ToArray(), encryptionKeyStore.GetKey(), encryptionKeyStore.GetIv());
                }
            }
        }

        private T Decrypt<T>(Func<BinaryReader, T> deserialize, byte[] encryptedData)
        {
            // Decryption happens before any reading, so the reader only sees plaintext; any bytes
            // left after deserialize finishes are ignored.
            var decryptedData = Aes.Decrypt(encryptedData, encryptionKeyStore.GetKey(), encryptionKeyStore.GetIv());
            using (var ms = new MemoryStream(decryptedData))
            {
                using (var br = new BinaryReader(ms))
                {
                    return deserialize(br);
                }
            }
        }
    }
}
