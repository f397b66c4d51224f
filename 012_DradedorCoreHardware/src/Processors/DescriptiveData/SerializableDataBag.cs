/*
 * Holds a flat set of typed values keyed by ushort, plus a list of child bags, tagged with a type
 * ID, an instance ID and a version. The typed AddPrimitive overloads box each value into one
 * dictionary, normalising some types first: enums become their underlying integer, GUIDs become
 * byte arrays, dates become invariant-culture strings, and strings may be truncated. The matching
 * CopyPrimitive overloads read a key back into a ref target, check the stored runtime type, and
 * throw ArgumentException, or ArrayTypeMismatchException for arrays, on a mismatch. The enumerator
 * and count expose the stored pairs to whatever writes the bag out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Dradedor.Core.Hardware.Processors.DescriptiveData
{
    /// <summary>
    /// Descriptive data serialization helper class
    /// </summary>
    internal class SerializableDataBag
    {
        /// <summary>
        /// Data Bag type ID
        /// </summary>
        internal readonly short TypeId;
        /// <summary>
        /// Instance ID within this data bag type family
        /// </summary>
        internal readonly short InternalId;
        /// <summary>
        /// Version
        /// </summary>
        internal readonly short Version;

        /// <summary>
        /// Byte length of one GUID, computed once in the static constructor and used on read to
        /// validate and split GUID byte arrays.
        /// </summary>
        private static readonly int guidSize;

        /// <summary>
        /// Each key holds one value: adding the same key twice throws from Dictionary.Add, and
        /// reading a key that was never added throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<ushort, object> primitives = new Dictionary<ushort, object>();
        
        /// <summary>
        /// Child data bags
        /// </summary>
        internal readonly List<SerializableDataBag> Children = new List<SerializableDataBag>();

        static SerializableDataBag()
        {
            var guid = Guid.Empty;
            // Guid.ToByteArray yields 16 bytes, so this is 16.
            guidSize = guid.ToByteArray().Length;
        }

        internal SerializableDataBag(short typeId, short internalId, short version)
        {
            TypeId = typeId;
            InternalId = internalId;
            Version = version;
        }

        /// <summary>
        /// The typed overloads funnel through here, so each value is boxed under its exact type,
        /// which the CopyPrimitive readers later test against.
        /// </summary>
        private void AddPrimitive<T>(ushort key, T source)
        {
            primitives.Add(key, source);
        }

        internal void AddPrimitive(ushort key, bool source) { AddPrimitive<bool>(key, source); }
        internal void AddPrimitive(ushort key, sbyte source) { AddPrimitive<sbyte>(key, source); }
        internal void AddPrimitive(ushort key, byte source) { AddPrimitive<byte>(key, source); }
        internal void AddPrimitive(ushort key, short source) { AddPrimitive<short>(key, source); }
        internal void AddPrimitive(ushort key, ushort source) { AddPrimitive<ushort>(key, source); }
        /// <summary>
        /// The int is narrowed with a plain cast to the chosen storage type, so in an unchecked
        /// context 300 stored as Byte becomes 44. CopyPrimitive(ref int) accepts all three of these
        /// stored types.
        /// </summary>
        internal void AddPrimitive(ushort key, int source, TypeCode storedType = TypeCode.Int32)
        {
            switch (storedType)
            {
                case TypeCode.Byte:
                    AddPrimitive<byte>(key, (byte)source);
                    break;
                case TypeCode.Int16:
                    AddPrimitive<short>(key, (short)source);
                    break;
                case TypeCode.Int32:
                    AddPrimitive<int>(key, source);
                    break;
                default:
                    throw new ArgumentException($"Invalid type given for storing an integer: {storedType}");
            }
        }
        internal void AddPrimitive(ushort key, uint source) { AddPrimitive<uint>(key, source); }
        internal void AddPrimitive(ushort key, long source) { AddPrimitive<long>(key, source); }
        internal void AddPrimitive(ushort key, ulong source) { AddPrimitive<ulong>(key, source); }
        internal void AddPrimitive(ushort key, float source) { AddPrimitive<float>(key, source); }
        /// <summary>
        /// Storing as Single narrows the value to float precision, and the ref double reader widens
        /// either stored type back.
        /// </summary>
        internal void AddPrimitive(ushort key, double source, TypeCode storedType = TypeCode.Double)
        {
            switch (storedType)
            {
                case TypeCode.Single:
                    AddPrimitive<float>(key, (float)source);
                    break;
                case TypeCode.Double:
                    AddPrimitive<double>(key, source);
                    break;
                default:
                    throw new ArgumentException($"Invalid type given for storing a double: {storedType}");
            }
        }
        /// <summary>
        /// Null becomes an empty string, so reading it back gives an empty string rather than null.
        /// maxLength is counted in text elements, and zero or a negative value keeps the whole
        /// string.
        /// </summary>
        internal void AddPrimitive(ushort key, string source, int maxLength = -1)
        {
            AddPrimitive<string>(
                key,
                source == null
                    ? ""
                    : Truncate(source, maxLength));
        }

        /// <summary>
        /// This matches on the exact boxed type with no widening: a value stored as short cannot be
        /// copied into a ref long.
        /// </summary>
        private void CopyPrimitive<T>(ushort key, ref T target)
        {
            var source = primitives[key];
            if (source is T)
            {
                target = (T)source;
            }
            else
            {
                throw new ArgumentException($"Type mismatch in {nameof(CopyPrimitive)}! source:{source.GetType()} target:{target.GetType()}");
            }
        }

        internal void CopyPrimitive(ushort key, ref bool target) { CopyPrimitive<bool>(key, ref target); }
        internal void CopyPrimitive(ushort key, ref sbyte target) { CopyPrimitive<sbyte>(key, ref target); }
        internal void CopyPrimitive(ushort key, ref byte target) { CopyPrimitive<byte>(key, ref target); }
        internal void CopyPrimitive(ushort key, ref short target) { CopyPrimitive<short>(key, ref target); }
        internal void CopyPrimitive(ushort key, ref ushort target) { CopyPrimitive<ushort>(key, ref target); }
        internal void CopyPrimitive(ushort key, ref int target)
        {
            // Accepts int, short or byte, the three types the int AddPrimitive can store, and
            // widens each of them to int.
            switch (primitives[key])
            {
                case int value:
                    target = value;
                    break;
                case short value:
                    target = value;
                    break;
                case byte value:
                    target = value;
                    break;
                default:
                    throw new ArgumentException($"Type mismatch in {nameof(CopyPrimitive)}! source:{primitives[key].GetType()} target:{target.GetType()}");
            }
        }
        internal void CopyPrimitive(ushort key, ref uint target) { CopyPrimitive<uint>(key, ref target); }
        internal void CopyPrimitive(ushort key, ref long target) { CopyPrimitive<long>(key, ref target); }
        internal void CopyPrimitive(ushort key, ref ulong target) { CopyPrimitive<ulong>(key, ref target); }
        internal void CopyPrimitive(ushort key, ref float target) { CopyPrimitive<float>(key, ref target); }
        internal void CopyPrimitive(ushort key, ref double target)
        {
            // Accepts double or float, the two types the double AddPrimitive can store.
            switch (primitives[key])
            {
                case double value:
                    target = value;
                    break;
                case float value:
                    target = value;
                    break;
                default:
                    throw new ArgumentException($"Type mismatch in {nameof(CopyPrimitive)}! source:{primitives[key].GetType()} target:{target.GetType()}");
            }
        }
        internal void CopyPrimitive(ushort key, ref string target) { CopyPrimitive<string>(key, ref target); }
        /// <summary>
        /// Stored as the enum's underlying integral value; for example, a byte-backed enum is
        /// stored as a byte. It can be read back by CopyPrimitiveToEnum or by the numeric
        /// CopyPrimitive for that type.
        /// </summary>
        internal void AddPrimitive(ushort key, Enum source)
        {
            var underlyingType = Enum.GetUnderlyingType(source.GetType());
            primitives.Add(key, Convert.ChangeType(source, underlyingType));
        }

        internal void CopyPrimitiveToEnum<T>(ushort key, ref T target)
        {
            var underlyingType = Enum.GetUnderlyingType(target.GetType());
            // The stored type must equal the target enum's underlying type exactly, and the cast
            // then unboxes that integer into the enum.
            if (primitives[key].GetType() != underlyingType)
            {
                throw new ArgumentException($"Type mismatch in {nameof(CopyPrimitiveToEnum)}! source:{primitives[key].GetType()} target:{underlyingType}");
            }
            target = (T)primitives[key];
        }

        /// <summary>
        /// A null source is stored as an empty array of the element type, or of the underlying type
        /// for enums. Enum elements are converted into a new array of the underlying type. String
        /// elements are copied with nulls replaced by empty strings and truncation applied. Any
        /// other allowed element type is stored as the caller's array reference.
        /// </summary>
        internal void AddPrimitive(ushort key, Array source, Type elementType, int maxLengthForStrings = -1)
        {
            var elementIsEnum = elementType.IsEnum;
            if (elementIsEnum)
            {
                elementType = Enum.GetUnderlyingType(elementType);
            }
            if (!IsValidElementType(elementType) && !elementIsEnum)
            {
                throw new ArgumentException($"Invalid element type ({elementType}) passed to {nameof(AddPrimitive)}!");
            }
            if (source == null)
            {
                primitives.Add(key, Array.CreateInstance(elementType, 0));
            }
            else if (elementIsEnum)
            {
                var target = Array.CreateInstance(elementType, source.Length);
                for (var i = 0; i < source.Length; i++)
                {
                    target.SetValue(Convert.ChangeType(source.GetValue(i), elementType), i);
                }
                primitives.Add(key, target);
            }
            else if (elementType == typeof(string))
            {
                var target = Array.CreateInstance(elementType, source.Length);
                for (var i = 0; i < source.Length; i++)
                {
                    target.SetValue(Truncate((string)source.GetValue(i) ?? "", maxLengthForStrings), i);
                }
                primitives.Add(key, target);
            }
            else
            {
                primitives.Add(key, source);
            }
        }

        internal void CopyPrimitive<T>(ushort key, ref T[] target)
        {
            var source = primitives[key];
            var expectedType = typeof(T);
            var expectedIsEnum = expectedType.IsEnum;
            if (expectedIsEnum)
            {
                expectedType = Enum.GetUnderlyingType(expectedType);
            }
            // The stored array's element type must equal T, or T's underlying type when T is an
            // enum.
            if (!source.GetType().IsArray || !IsValidElementType(expectedType) || source.GetType().GetElementType() != expectedType)
            {
                throw new ArrayTypeMismatchException($"Primitive with the key \"{key}\" does not match {nameof(target)} in {nameof(CopyPrimitive)}!");
            }
            var sourceAsArray = (T[])source;
            // An empty stored array leaves target untouched, so a null target stays null and an
            // existing array keeps its contents.
            if (sourceAsArray.Length == 0)
            {
                return;
            }
            // A non-null target is filled in place from index 0, so if it is shorter than the
            // stored array the copy throws.
            if (target == null)
            {
                target = new T[sourceAsArray.Length];
            }
            if (expectedIsEnum)
            {
                for (var i = 0; i < sourceAsArray.Length; i++)
                {
                    target.SetValue(Convert.ChangeType(sourceAsArray[i], typeof(T)), i);
                }
            }
            else
            {
                sourceAsArray.CopyTo(target, 0);
            }
        }

        internal void AddPrimitive(ushort key, Guid source)
        {
            // Stored in its 16-byte array form, which is why the GUID readers look for byte[]
            // rather than Guid.
            primitives.Add(key, source.ToByteArray());
        }

        internal void CopyPrimitive(ushort key, ref Guid target)
        {
            var source = primitives[key];
            if (source is byte[] value)
            {
                if (value.Length == 0)
                {
                    // do not initialize value to initial value; in case target already contains some value
                    return;
                }
                // Only an array of exactly one GUID's size is accepted; any other non-empty length
                // throws.
                if (value.Length == guidSize)
                {
                    target = new Guid(value);
                }
                else
                {
                    throw new ArgumentException($"Invalid number of bytes for a GUID! (Size: {value.Length} bytes)");
                }
            }
            else
            {
                throw new ArgumentException($"Byte array expected in {nameof(CopyPrimitive)}! (Found: {source.GetType()})");
            }
        }

        internal void AddPrimitive(ushort key, Guid[] source)
        {
            // GUIDs are concatenated into one flat byte array, so three GUIDs give 48 bytes. A
            // null or empty source gives an empty array.
            var dataBytes = new List<byte>();
            if (source != null)
            {
                foreach (var guid in source)
                {
                    dataBytes.AddRange(guid.ToByteArray());
                }
            }
            primitives.Add(key, dataBytes.ToArray());
        }

        internal void CopyPrimitive(ushort key, ref Guid[] target)
        {
            var source = primitives[key];
            if (source is byte[] value)
            {
                if (value.Length == 0)
                {
                    // do not initialize value to initial value; in case target already contains some value
                    return;
                }

                // A stored length of 48 bytes yields three GUIDs, while a length such as 20 bytes
                // throws.
                if (value.Length % guidSize != 0)
                {
                    throw new ArgumentException($"Invalid number of bytes for a GUID array! (Size: {value.Length} bytes)");
                }
                // A supplied target is reused as it is, so it must hold at least value.Length /
                // guidSize elements.
                if (target == null)
                {
                    target = new Guid[value.Length / guidSize];
                }
                // One scratch buffer receives each 16-byte slice in turn before it is turned into
                // a Guid.
                var buffer = new byte[guidSize];
                for (int sourceIndex = 0, targetIndex = 0; sourceIndex < value.Length; sourceIndex += guidSize)
                {
                    Array.Copy(value, sourceIndex, buffer, 0, guidSize);
                    target[targetIndex++] = new Guid(buffer);
                }
            }
            else
            {
                throw new ArgumentException($"Byte array expected in {nameof(CopyPrimitive)}! (Found: {source.GetType()})");
            }
        }

        internal void AddPrimitive(ushort key, DateTime source, bool isTimeIncluded = true)
        {
            // Stored as an invariant-culture string in the general format. With isTimeIncluded
            // false, the time part is set to midnight before formatting.
            primitives.Add(key, isTimeIncluded ? source.ToString(CultureInfo.InvariantCulture) : source.Date.ToString(CultureInfo.InvariantCulture));
        }

        internal void CopyPrimitive(ushort key, ref DateTime target)
        {
            var source = primitives[key];
            if (source is string value)
            {
                // Parses with the same invariant culture that was used when the value was added.
                target = DateTime.Parse(value, CultureInfo.InvariantCulture);
            }
            else
            {
                throw new ArgumentException($"String expected in {nameof(CopyPrimitive)}! (Found: {source.GetType()})");
            }
        }

        /// <summary>
        /// The allowed array element types are bool, the eight integer types, float, double and
        /// string; types such as char, decimal and nested arrays are rejected.
        /// </summary>
        private static bool IsValidElementType(Type type)
        {
            return type == typeof(bool) ||
                   type == typeof(sbyte) || type == typeof(byte) || type == typeof(short) || type == typeof(ushort) || type == typeof(int) || type == typeof(uint) || type == typeof(long) || type == typeof(ulong) ||
                   type == typeof(float) || type == typeof(double) ||
                   type == typeof(string);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the primitives of this <see cref="SerializableDataBag"/>
        /// </summary>
        internal Dictionary<ushort, object>.Enumerator PrimitiveEnumerator => primitives.GetEnumerator();

        /// <summary>
        /// Gets the number of primitive key/value pairs that are stored in this <see cref="SerializableDataBag"/>
        /// </summary>
        internal ushort PrimitiveCount => (ushort)primitives.Count;

        /// <summary>
        /// Truncation counts text elements rather than chars, so a surrogate pair or a combining
        /// sequence is never split. For example, maxLength 3 on a string of five elements keeps the
        /// first three, while -1 or 0 keeps it whole.
        /// </summary>
        private static string Truncate(string source, int maxLength = -1)
        {
            var target = source;
            var stringInfo = new StringInfo(source);
            if (maxLength > 0 && maxLength < stringInfo.LengthInTextElements)
            {
                target = stringInfo.SubstringByTextElements(0, maxLength);
            }
            return target;
        }
    }
}
