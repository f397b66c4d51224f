/*
 * Serves numeric constants and typed arrays that are read from binary data. The ConstantTable
 * singleton is built once, in its type initializer. It opens an embedded resource whose name comes
 * from h, passes the stream through aj.a, and fills four arrays of int, long, float and double
 * values, which c, d, e and f then index. g sends a caller's byte array through aj.a in the same
 * way and rebuilds one typed array from the result.
 */
using System;
using System.IO;
using System.Reflection;

internal class ac {
    /// <summary>
    /// If the resource held a count of zero or less for a section, that section's array stays null,
    /// so these lookups throw NullReferenceException instead of IndexOutOfRangeException.
    /// </summary>
    public static int c(int index) {
        return ConstantTable.Instance.int32Values[index];
    }

    public static long d(int index) {
        return ConstantTable.Instance.int64Values[index];
    }

    public static float e(int index) {
        return ConstantTable.Instance.singleValues[index];
    }

    public static double f(int index) {
        return ConstantTable.Instance.doubleValues[index];
    }

    public static Array g(byte[] data) {
        // The using disposes the stream returned by aj.a, and ReadArray's reader disposes it as
        // well.
        using(MemoryStream stream = aj.a(new MemoryStream(data))) {
            return ConstantTable.ReadArray(stream);
        }
    }

    /// <summary>
    /// Builds the resource name at run time by XOR-ing each character with 'l', walking from the
    /// last character back to the first.
    /// </summary>
    public static string h() {
        char[] chars = "\u001E\u00028$".ToCharArray();
        {
            char[] buffer = chars;
            for(int i = buffer.Length; --i >= 0;) {
                buffer[i] ^= 'l';
            }
        }
        return new string(chars);
    }

    private sealed class ConstantTable {
        /// <summary>
        /// This field must stay above Instance: static initializers run in textual order, so the
        /// constructor would otherwise invoke a null delegate.
        /// </summary>
        private static readonly ResourceNameSource resourceName = new ResourceNameSource(ac.h);
        public static readonly ConstantTable Instance = new ConstantTable();
        internal int[] int32Values;
        internal long[] int64Values;
        internal float[] singleValues;
        internal double[] doubleValues;

        private ConstantTable() {
            MemoryStream stream = aj.a(IntrospectionExtensions.GetTypeInfo(typeof(ConstantTable)).Assembly.GetManifestResourceStream(resourceName.Invoke()));
            this.Load(stream);
        }

        /// <summary>
        /// The stream holds four sections in a fixed order: int, long, float, double. Each section
        /// starts with a count masked by its own XOR key. Elements are stored from the highest
        /// index down, so with a count of 3 the first value read lands in [2] and the last in [0].
        /// </summary>
        private void Load(Stream source) {
            BinaryReader reader = new BinaryReader(source);
            int count;
            {
                count = reader.ReadInt32() ^ 1101148070;
                if(count > 0) {
                    this.int32Values = new int[count];
                    while((count = count - 1) >= 0) {
                        this.int32Values[count] = reader.ReadInt32() ^ 1794074464;
                    }
                }
            }
            {
                count = reader.ReadInt32() ^ 1766303109;
                if(count > 0) {
                    this.int64Values = new long[count];
                    while((count = count - 1) >= 0) {
                        // The int key widens to long, so the XOR changes only the low 32 bits.
                        this.int64Values[count] = reader.ReadInt64() ^ 435045367;
                    }
                }
            }
            {
                count = reader.ReadInt32() ^ 1864689834;
                if(count > 0) {
                    this.singleValues = new float[count];
                    while((count = count - 1) >= 0) {
                        // Float and double values are stored unmasked.
                        this.singleValues[count] = reader.ReadSingle();
                    }
                }
            }
            {
                count = reader.ReadInt32() ^ 1927159852;
                if(count > 0) {
                    this.doubleValues = new double[count];
                    while((count = count - 1) >= 0) {
                        this.doubleValues[count] = reader.ReadDouble();
                    }
                }
            }
        }

        /// <summary>
        /// The layout is a type name, then a masked length, then a type code.
        /// </summary>
        internal static Array ReadArray(MemoryStream source) {
            using(BinaryReader reader = new BinaryReader(source)) {
                string typeName = reader.ReadString();
                int length = reader.ReadInt32() ^ 586083668;
                byte typeCode = reader.ReadByte();
                // The throwOnError flag is true, so an unresolvable name throws even for codes 1
                // and 2, where elementType goes unused.
                Type elementType = Type.GetType(typeName, true);
                if(typeCode == 1) {
                    byte[] bytes = new byte[length];
                    reader.Read(bytes, 0, length);
                    return bytes;
                }
                if(typeCode == 2) {
                    // ReadChars decodes with the reader's UTF-8 default, so length counts
                    // characters, not bytes.
                    return reader.ReadChars(length);
                }
                Array array = Array.CreateInstance(elementType, length);
                FillArray(typeCode, array, length, reader);
                return array;
            }
        }

        /// <summary>
        /// Each boxed value must be storable in the element type, or SetValue throws. An unknown
        /// code throws only when length is above zero.
        /// </summary>
        private static void FillArray(byte typeCode, Array array, int length, BinaryReader reader) {
            for(int i = 0; i < length; i++) {
                object value;
                switch(typeCode) {
                    case 3:
                        value = reader.ReadBoolean();
                        break;
                    case 4:
                        value = reader.ReadDouble();
                        break;
                    case 5:
                        value = reader.ReadInt16();
                        break;
                    case 6:
                        value = reader.ReadInt32();
                        break;
                    case 7:
                        value = reader.ReadInt64();
                        break;
                    case 8:
                        value = reader.ReadSByte();
                        break;
                    case 9:
                        value = reader.ReadSingle();
                        break;
                    case 10:
                        value = reader.ReadUInt16();
                        break;
                    case 11:
                        value = reader.ReadUInt32();
                        break;
                    case 12:
                        value = reader.ReadUInt64();
                        break;
                    case 13:
                        value = reader.ReadDecimal();
                        break;
                    default:
                        throw new InvalidOperationException();
                }
                array.SetValue(value, i);
            }
        }
    }

    /// <summary>
    /// The delegate defers calling h until the ConstantTable constructor runs.
    /// </summary>
    private delegate string ResourceNameSource();
}
