/*
 * Extension helpers move DataItem values in and out of a SerializableDataBag, which stores each
 * item as a primitive value with a version byte under a ushort key. The Get methods read that pair
 * and rebuild an enum, a Guid or a DateTime together with its DescriptiveDataVersion tag. The Add
 * overloads pick AddValue, AddString or AddArray by type and pass the item's tag through.
 * Nullable, Optional and list overloads write nothing when there is no value or the list is empty,
 * so the key is absent from the bag. String overloads that take a maximum length cut the text
 * through Truncate first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Dradedor.Legacy.Core.Hardware.Processors.DescriptiveData;
using Dradedor.Legacy.Core.Utility.Common;

namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData
{
    public static class DataItemExtensions
    {
        /// <summary>
        /// Cuts by text elements rather than chars, so a letter with combining marks or a surrogate
        /// pair stays whole. A maxLength of zero or less, or one at least the element count,
        /// returns source itself. For example, maxLength 3 on a five-element string keeps the first
        /// three elements.
        /// </summary>
        public static string Truncate(this string source, int maxLength)
        {
            StringInfo stringInfo = new StringInfo(source);
            return maxLength > 0 && maxLength < stringInfo.LengthInTextElements ? stringInfo.SubstringByTextElements(0, maxLength) : source;
        }

        /// <summary>
        /// Returns a new array of the same length with each entry truncated, and leaves the input
        /// array as it is.
        /// </summary>
        public static string[] Truncate(this string[] source, int maxStringLength)
        {
            string[] strArray = new string[source.Length];
            for (int index = 0; index < source.Length; ++index)
                strArray[index] = DataItemExtensions.Truncate(source[index], maxStringLength);
            return strArray;
        }

        /// <summary>
        /// Convert.ChangeType boxes the byte as an int, and the cast then unboxes it. The runtime
        /// allows this only when T is int or an enum whose underlying type is int. For example,
        /// byte 2 becomes the member with value 2.
        /// </summary>
        public static T ToEnum<T>(this byte value) where T : struct
        {
            return (T)Convert.ChangeType(value, TypeCode.Int32);
        }

        public static DateTime ToDateTime(this string value)
        {
            return DateTime.Parse(value, CultureInfo.InvariantCulture);
        }

        public static DataItem<TEnum> GetEnumItem<TEnum>(
            this SerializableDataBag src,
            ushort key)
            where TEnum : struct
        {
            (byte Value, byte Version) tuple = src.GetPrimitive<byte>(key);
            byte Value = tuple.Value;
            byte Version = tuple.Version;
            // The (TEnum, version) tuple becomes a DataItem through DataItem's implicit tuple
            // conversion.
            return ((TEnum) DataItemExtensions.ToEnum<TEnum>(Value), (DescriptiveDataVersion) Version);
        }

        public static DataItem<Guid> GetGuidItem(this SerializableDataBag src, ushort key)
        {
            (byte[] Value, byte Version) tuple = src.GetPrimitive<byte[]>(key);
            byte[] Value = tuple.Value;
            byte Version = tuple.Version;
            // The Guid constructor needs exactly 16 bytes. The Guid overload of AddItem writes
            // ToByteArray, which gives that length and the matching byte order.
            return ((new Guid(Value), (DescriptiveDataVersion) Version));
        }

        public static DataItem<DateTime> GetDateTimeItem(
            this SerializableDataBag src,
            ushort key)
        {
            (string Value, byte Version) tuple = src.GetPrimitive<string>(key);
            string Value = tuple.Value;
            byte Version = tuple.Version;
            // Parsed with the invariant culture so that it matches the string the DateTime
            // overload of AddItem writes.
            return ((DataItemExtensions.ToDateTime(Value), (DescriptiveDataVersion) Version));
        }

        public static void AddItem(this SerializableDataBag dst, ushort key, DataItem<bool> item)
        {
            // Each primitive overload passes Value and its version tag to the bag's AddValue
            // unchanged.
            dst.AddValue(key, item.Value, item.Version);
        }

        public static void AddItem(this SerializableDataBag dst, ushort key, DataItem<sbyte> item)
        {
            dst.AddValue(key, item.Value, item.Version);
        }

        public static void AddItem(this SerializableDataBag dst, ushort key, DataItem<byte> item)
        {
            dst.AddValue(key, item.Value, item.Version);
        }

        public static void AddItem(this SerializableDataBag dst, ushort key, DataItem<ushort> item)
        {
            dst.AddValue(key, item.Value, item.Version);
        }

        public static void AddItem(this SerializableDataBag dst, ushort key, DataItem<short> item)
        {
            dst.AddValue(key, item.Value, item.Version);
        }

        public static void AddItem(this SerializableDataBag dst, ushort key, DataItem<int> item)
        {
            dst.AddValue(key, item.Value, item.Version);
        }

        public static void AddItem(this SerializableDataBag dst, ushort key, DataItem<float> item)
        {
            dst.AddValue(key, item.Value, item.Version);
        }

        public static void AddItem(this SerializableDataBag dst, ushort key, DataItem<double> item)
        {
            dst.AddValue(key, item.Value, item.Version);
        }

        public static void AddItem(this SerializableDataBag dst, ushort key, DataItem<string> item)
        {
            dst.AddString(key, item.Value, item.Version);
        }

        public static void AddItem(this SerializableDataBag dst, ushort key, DataItem<string> item, int maxLength)
        {
            // Same as the plain string overload after Truncate. ConfigurationDescriptiveData calls
            // it with 50 for its name.
            dst.AddString(key, DataItemExtensions.Truncate(item.Value, maxLength), item.Version);
        }

        public static void AddItem(this SerializableDataBag dst, ushort key, DataItem<DateTime> item, bool isTimeIncluded)
        {
            // Uses invariant-culture text so that ToDateTime can parse it back. Without time, Date
            // sets the time to midnight, but the string still has a time part. The invariant
            // general format holds whole seconds, so fractions of a second are not carried.
            dst.AddString(key, isTimeIncluded ? item.Value.ToString(CultureInfo.InvariantCulture) : item.Value.Date.ToString(CultureInfo.InvariantCulture), item.Version);
        }

        public static void AddItem(this SerializableDataBag dst, ushort key, DataItem<Guid> item)
        {
            dst.AddArray(key, item.Value.ToByteArray(), item.Version);
        }

        public static void AddEnumItem<TEnum>(
            this SerializableDataBag dst,
            ushort key,
            DataItem<TEnum> item)
            where TEnum : struct
        {
            // The enum is stored as one byte, and Convert.ToByte throws OverflowException for an
            // underlying value outside 0 to 255.
            dst.AddValue(key, Convert.ToByte((object)item.Value), item.Version);
        }

        private static void AddNullableItem<T>(
            this SerializableDataBag dst,
            ushort key,
            DataItem<T?> item)
            where T : struct
        {
            T? nullable = item.Value;
            // A null value writes no key at all.
            if (!nullable.HasValue)
                return;
            nullable = item.Value;
            dst.AddValue(key, nullable.Value, item.Version);
        }

        public static void AddItem(this SerializableDataBag dst, ushort key, DataItem<bool?> item)
        {
            dst.AddNullableItem(key, item);
        }

        public static void AddItem(this SerializableDataBag dst, ushort key, DataItem<byte?> item)
        {
            dst.AddNullableItem(key, item);
        }

        public static void AddItem(this SerializableDataBag dst, ushort key, DataItem<float?> item)
        {
            dst.AddNullableItem(key, item);
        }

        public static void AddItem(this SerializableDataBag dst, ushort key, DataItem<double?> item)
        {
            dst.AddNullableItem(key, item);
        }

        public static void AddItem(
            this SerializableDataBag dst,
            ushort key,
            DataItem<DateTime?> item,
            bool isTimeIncluded)
        {
            if (!item.Value.HasValue)
                return;
            // Unwraps the value and reuses the non-nullable DateTime overload, so the formatting
            // is identical.
            dst.AddItem(key, (DataItem<DateTime>)(item.Value.Value, item.Version), isTimeIncluded);
        }

        public static void AddItem(this SerializableDataBag dst, ushort key, DataItem<Optional<string>> item)
        {
            if (!item.Value.HasValue)
                return;
            dst.AddString(key, item.Value.Value, item.Version);
        }

        public static void AddItem(
            this SerializableDataBag dst,
            ushort key,
            DataItem<Optional<string>> item,
            int maxLength)
        {
            if (!item.Value.HasValue)
                return;
            dst.AddString(key, DataItemExtensions.Truncate(item.Value.Value, maxLength), item.Version);
        }

        public static void AddEnumItem<TEnum>(
            this SerializableDataBag dst,
            ushort key,
            DataItem<TEnum?> item)
            where TEnum : struct
        {
            if (!item.Value.HasValue)
                return;
            dst.AddValue(key, Convert.ToByte((object)item.Value.Value), item.Version);
        }

        public static void AddArrayItem<T>(
            this SerializableDataBag dst,
            ushort key,
            DataItem<IReadOnlyList<T>> item)
            where T : struct
        {
            // An empty list is skipped in the same way as a missing value, leaving the key absent.
            if (item.Value.Count == 0)
                return;
            dst.AddArray(key, item.Value, item.Version);
        }
    }
}
