/*
 * Represents one keyed, versioned value of a fixed set of types (bool, the integer types, float,
 * double, string, or an array of these), and reads and writes it in a binary form tagged by a
 * one-byte type code. The constructor rejects any other value type. Serialize writes the key, type
 * code, version and value. DeserializeV2 reads that same layout, while DeserializeV1 reads one
 * without the version byte. Two lookup tables map type codes to CLR types and back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Dradedor.Core.Hardware.Processors.DescriptiveData
{
    internal class Primitive
    {
        /// <summary>
        /// These codes are written into images and read back by ReadValue, so changing one would
        /// make existing data unreadable.
        /// </summary>
        private static class TypeCode
        {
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

        public Primitive(ushort key, object value, byte version)
        {
            // For an array the element type is checked, so int[] is accepted while object[] or
            // int[][] is rejected. A null value fails at value.GetType() with
            // NullReferenceException.
            var (isArray, valueType) = value is Array array
                ? (true, array.GetType().GetElementType())
                : (false, value.GetType());

            if (!IsSerializable(valueType))
            {
                var arrayInfo = isArray ? " array" : "";
                throw new ArgumentException($"Non-serializable type ({valueType}{arrayInfo}) cannot be used as primitive.");
            }

            Key = key;
            Value = value;
            Version = version;
        }

        /// <summary>
        /// V1 has no per-primitive version byte, so every V1 primitive gets version 1.
        /// </summary>
        public static Primitive DeserializeV1(BinaryReader reader)
        {
            var key = reader.ReadUInt16();
            var typeCode = reader.ReadByte();
            return new Primitive(key, ReadValue(reader, typeCode), 1);
        }

        public static Primitive DeserializeV2(BinaryReader reader)
        {
            var key = reader.ReadUInt16();
            var typeCode = reader.ReadByte();
            var version = reader.ReadByte();
            return new Primitive(key, ReadValue(reader, typeCode), version);
        }

        public ushort Key { get; }

        public object Value { get; }

        public byte Version { get; }

        /// <summary>
        /// Example: int 5 under key 3 with version 1 gives 03 00, 09, 01, 05 00 00 00, eight bytes
        /// in little-endian order. An array instead writes its Int32 length and the element type
        /// code before the elements.
        /// </summary>
        public byte[] Serialize()
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(Key);

                // Serialize the type
                byte typeCode = Value.GetType().IsArray ? TypeCode.Array : typeToCode[Value.GetType()];
                writer.Write(typeCode);

                writer.Write(Version);

                if (Value is Array array)
                {
                    // Elements are written without their own type codes; the reader uses the
                    // single element code for all of them.
                    writer.Write(array.Length);

                    // Serialize the array type and data
                    typeCode = typeToCode[Value.GetType().GetElementType()];
                    writer.Write(typeCode);
                    for (int i = 0; i < array.Length; i++)
                    {
                        WriteAtomicValue(writer, array.GetValue(i));
                    }
                }
                else
                {
                    WriteAtomicValue(writer, Value);
                }

                return stream.ToArray();
            }
        }

        /// <summary>
        /// Strings are written length-prefixed in UTF-8 and bool as one byte, matching ReadString
        /// and ReadBoolean in ReadValue.
        /// </summary>
        private void WriteAtomicValue(BinaryWriter writer, object value)
        {
            switch (value)
            {
                case bool i:
                    writer.Write(i);
                    break;

                case sbyte i:
                    writer.Write(i);
                    break;

                case byte i:
                    writer.Write(i);
                    break;

                case short i:
                    writer.Write(i);
                    break;

                case ushort i:
                    writer.Write(i);
                    break;

                case int i:
                    writer.Write(i);
                    break;

                case uint i:
                    writer.Write(i);
                    break;

                case long i:
                    writer.Write(i);
                    break;

                case ulong i:
                    writer.Write(i);
                    break;

                case float i:
                    writer.Write(i);
                    break;

                case double i:
                    writer.Write(i);
                    break;

                case string s:
                    writer.Write(s);
                    break;

                default:
                    throw new ArgumentException($"Unexpected primitive type: {value.GetType()}");
            }
        }

        private static readonly Dictionary<byte, Type> codeToType = new Dictionary<byte, Type>
        {
            { TypeCode.Array,   typeof(Array)   },
            { TypeCode.Boolean, typeof(bool)    },
            { TypeCode.SByte,   typeof(sbyte)   },
            { TypeCode.Byte,    typeof(byte)    },
            { TypeCode.Int16,   typeof(short)   },
            { TypeCode.UInt16,  typeof(ushort)  },
            { TypeCode.Int32,   typeof(int)     },
            { TypeCode.UInt32,  typeof(uint)    },
            { TypeCode.Int64,   typeof(long)    },
            { TypeCode.UInt64,  typeof(ulong)   },
            { TypeCode.Single,  typeof(float)   },
            { TypeCode.Double,  typeof(double)  },
            { TypeCode.String,  typeof(string)  },
        };

        /// <summary>
        /// Inverse of codeToType, built once. It contains typeof(Array) only because codeToType
        /// does.
        /// </summary>
        private static readonly Dictionary<Type, byte> typeToCode = codeToType.ToDictionary(x => x.Value, x => x.Key);

        /// <summary>
        /// Reads exactly the bytes Serialize wrote after the key, type code and version. For an
        /// array it recurses once per element with the element code.
        /// </summary>
        private static object ReadValue(BinaryReader reader, byte typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.Array:
                {
                    var length = reader.ReadInt32();
                    typeCode = reader.ReadByte();
                    // An element code missing from codeToType throws KeyNotFoundException here.
                    var elementType = codeToType[typeCode];
                    var array = Array.CreateInstance(elementType, length);
                    if (IsSerializable(elementType)) // If not we treat arrays of unsupported types as empty arrays of supported type.
                    {
                        for (var i = 0; i < length; i++)
                        {
                            array.SetValue(ReadValue(reader, typeCode), i);
                        }
                    }

                    return array;
                }

                case TypeCode.Boolean:
                    return reader.ReadBoolean();

                case TypeCode.SByte:
                    return reader.ReadSByte();

                case TypeCode.Byte:
                    return reader.ReadByte();

                case TypeCode.Int16:
                    return reader.ReadInt16();

                case TypeCode.UInt16:
                    return reader.ReadUInt16();

                case TypeCode.Int32:
                    return reader.ReadInt32();

                case TypeCode.UInt32:
                    return reader.ReadUInt32();

                case TypeCode.Int64:
                    return reader.ReadInt64();

                case TypeCode.UInt64:
                    return reader.ReadUInt64();

                case TypeCode.Single:
                    return reader.ReadSingle();

                case TypeCode.Double:
                    return reader.ReadDouble();

                case TypeCode.String:
                    return reader.ReadString();

                default:
                    // Without a known type the value's size is unknown, so parsing cannot continue
                    // past it.
                    throw new ArgumentException($"Unexpected primitive type: {typeCode}");
            }
        }

        /// <summary>
        /// Array itself is not in this list, which is why the constructor rejects nested arrays.
        /// </summary>
        private static bool IsSerializable(Type type) =>
            type == typeof(bool) ||
            type == typeof(sbyte) ||
            type == typeof(byte) ||
            type == typeof(short) ||
            type == typeof(ushort) ||
            type == typeof(int) ||
            type == typeof(uint) ||
            type == typeof(long) ||
            type == typeof(ulong) ||
            type == typeof(float) ||
            type == typeof(double) ||
            type == typeof(string);
    }
}
