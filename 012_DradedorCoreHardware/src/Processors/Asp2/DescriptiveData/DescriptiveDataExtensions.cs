/*
 * Helpers shared by the descriptive data groups: text truncation, byte and enum conversions,
 * timestamp parsing, and moving DataItem values into and out of a DataBag. The GetOptional…V1
 * readers turn a stored value equal to a given default into null, so callers can treat it as not
 * set.
 */
using System;
using System.Globalization;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Processors.DescriptiveData;

namespace Dradedor.Core.Hardware.Processors.Asp2.DescriptiveData
{
    static class DescriptiveDataExtensions
    {
        /// <summary>
        /// Counts text elements rather than chars, so combined character sequences are never cut; a
        /// maxLength of zero or less, or a string already within the limit, returns source
        /// unchanged.
        /// </summary>
        public static string Truncate(this string source, int maxLength)
        {
            StringInfo stringInfo = new StringInfo(source);
            if ((maxLength > 0) && (maxLength < stringInfo.LengthInTextElements))
            {
                return stringInfo.SubstringByTextElements(0, maxLength);
            }
            return source;
        }

        /// <summary>
        /// Boxes the byte as an int and unboxes it to T, which succeeds only when T is int or an
        /// enum whose underlying type is int; any other T raises InvalidCastException.
        /// </summary>
        public static T ToEnum<T>(this byte value)
            where T : struct
        {
            return (T)Convert.ChangeType(value, TypeCode.Int32);
        }

        /// <summary>
        /// Converts through IConvertible; values outside 0 to 255 raise OverflowException.
        /// </summary>
        public static byte ToByte<TEnum>(this TEnum value)
            where TEnum : struct
        {
            return Convert.ToByte(value);
        }

        public static DateTime ToDateTime(this string value)
        {
            return DateTime.Parse(value, CultureInfo.InvariantCulture);
        }

        public static void AddDataItem<T>(this DataBag dst, ushort key, DataItem<T> item)
        {
            dst.AddPrimitive<T>(key, item.Value, item.Version);
        }

        /// <summary>
        /// Writes nothing when the item is absent, so the key is left out of the bag.
        /// </summary>
        public static void AddDataItem<T>(this DataBag dst, ushort key, DataItem<T>? item)
        {
            if (item.HasValue)
            {
                dst.AddPrimitive<T>(key, item.Value.Value, item.Value.Version);
            }
        }

        public static DataItem<byte>? GetOptionalByteItemV1(
            this DataBag src, 
            UInt16 key, 
            byte defaultValue = default(byte))
        {
            // Converts the value and version pair into a DataItem. For example, with the default
            // 0, a stored 0 returns null and a stored 7 returns the item with its version.
            var byteItem = (DataItem<byte>)src.GetPrimitive<byte>(key);
            if (byteItem.Value != defaultValue)
            {
                return byteItem;
            }
            return null;
        }

        public static DataItem<float>? GetOptionalFloatItemV1(
            this DataBag src,
            UInt16 key,
            float defaultValue = default(float))
        {
            var floatItem = (DataItem<float>)src.GetPrimitive<float>(key);
            // Equals instead of == makes a stored NaN match a NaN default.
            if (!floatItem.Value.Equals(defaultValue))
            {
                return floatItem;
            }
            return null;
        }

        public static DataItem<double>? GetOptionalDoubleItemV1(
            this DataBag src,
            UInt16 key,
            double defaultValue = default(double))
        {
            var doubleItem = (DataItem<double>)src.GetPrimitive<double>(key);
            if (!doubleItem.Value.Equals(defaultValue))
            {
                return doubleItem;
            }
            return null;
        }

        public static DataItem<string>? GetOptionalStringItemV1(
            this DataBag src, 
            UInt16 key, 
            string defaultValue = "")
        {
            var stringItem = (DataItem<string>)src.GetPrimitive<string>(key);
            if (stringItem.Value != defaultValue)
            {
                return stringItem;
            }
            return null;
        }

        public static DataItem<T[]>? GetOptionalArrayItemV1<T>(
            this DataBag src,
            UInt16 key)
        {
            var stringItem = (DataItem<T[]>)src.GetPrimitive<T[]>(key);
            // An empty array counts as not set.
            if (stringItem.Value.Length == 0)
            {
                return null;
            }

            return stringItem;
        }

        /// <summary>
        /// Throws InvalidOperationException when the nullable item has no value.
        /// </summary>
        public static T GetValue<T>(this DataItem<T>? dataItem)
        {
            return dataItem.Value.Value;
        }

        /// <summary>
        /// Maps the V1 codes 0 to 4 to the ratios 1.0, 3.5, 3.0, 2.5 and 2.0; any other code raises
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static double ConvertToCompressionRatioV2(this byte compressionRatioV1)
        {
            switch (compressionRatioV1)
            {
                case 0:
                    return 1.0;
                case 1:
                    return 3.5;
                case 2:
                    return 3.0;
                case 3:
                    return 2.5;
                case 4:
                    return 2.0;
                default:
                    throw new System.ArgumentOutOfRangeException(
                        "compressionRatioV1",
                        compressionRatioV1,
                        "Invalid compression ratio in version 1 descriptive data.");
            }
        }
    }
}
