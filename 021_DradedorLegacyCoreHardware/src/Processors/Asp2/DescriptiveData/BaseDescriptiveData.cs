/*
 * Forms the root of the descriptive-data records: it holds their type and public id and creates
 * the SerializableDataBag that subclasses fill in. Serialize calls the virtual
 * CreateSerializableDataBag, so each override in the chain adds its own items before the bag is
 * turned into bytes. The protected helpers read values that may be absent and pair each one with a
 * version. A value that is present is tagged V1 and a missing one V2. In bags stamped V1, a stored
 * value equal to the caller's default is treated as missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dradedor.Legacy.Core.Hardware.Processors.DescriptiveData;
using Dradedor.Legacy.Core.Utility.Common;
using Dradedor.Legacy.Core.Utility.Common.Crypto;

namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData
{
	/// <summary>
	/// Root type of every descriptive-data record. Subclasses supply Version and add their own bag
	/// items.
	/// </summary>
	public abstract class BaseDescriptiveData
	{
		public readonly DescriptiveDataType Type;
		/// <summary>
		/// Written into the bag header and read back from it. Block roots always pass 0 here.
		/// </summary>
		protected readonly short PublicId;

		/// <summary>
		/// The bag version this type writes. It is stamped into the header by
		/// CreateSerializableDataBag.
		/// </summary>
		protected abstract DescriptiveDataVersion Version { get; }

		protected BaseDescriptiveData(DescriptiveDataType type, short publicId)
		{
			Type = type;
			PublicId = publicId;
		}

		/// <summary>
		/// Checks the bag before any field is read. A null bag, or a TypeId that differs from the
		/// expected type, throws, so a subclass never parses another record's data.
		/// </summary>
		protected BaseDescriptiveData(SerializableDataBag source, DescriptiveDataType type)
		{
            if (source == null)
            {
                throw new ArgumentNullException("source", "Source data bag cannot be null while creating a descriptive data object.");
            }

			if (source.TypeId != (short)type)
			{
                throw new ArgumentException($"Unexpected type for descriptive data section. Expected:{(short)type} Actual:{source.TypeId}");
			}

			Type = type;
			PublicId = source.PublicId;
		}

		/// <summary>
		/// Creates an empty bag that carries only the type, public id and version header. Overrides
		/// call this first and then add their items.
		/// </summary>
		public virtual SerializableDataBag CreateSerializableDataBag()
		{
			return new SerializableDataBag((short)Type, PublicId, (byte)Version);
		}

		/// <summary>
		/// Builds the bag through the most-derived override and serializes it into memory with the
		/// given key store. It then returns the buffer as a new byte array.
		/// </summary>
		public byte[] Serialize(IAsymmetricKeyStore verificationKeyStore)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				DataBagBinarySerializer.Serialize(this.CreateSerializableDataBag(), stream, verificationKeyStore);
				return stream.ToArray();
			}
		}

		/// <summary>
		/// A non-empty collection is tagged V1 and an empty one V2. For example, a count of 3 gives
		/// V1 and a count of 0 gives V2.
		/// </summary>
		protected DescriptiveDataVersion DetermineVersion<T>(IReadOnlyCollection<T> array)
		{
			return (array.Count > 0) ? DescriptiveDataVersion.V1 : DescriptiveDataVersion.V2;
		}

		/// <summary>
		/// The Optional and nullable overloads follow the same rule: a present value gives V1 and
		/// an absent one gives V2.
		/// </summary>
		protected DescriptiveDataVersion DetermineVersion<T>(Optional<T> optional) where T : class
		{
			return (optional.HasValue) ? DescriptiveDataVersion.V1 : DescriptiveDataVersion.V2;
		}

        protected DescriptiveDataVersion DetermineVersion<T>(T? nullable) where T : struct
        {
            return (nullable.HasValue) ? DescriptiveDataVersion.V1 : DescriptiveDataVersion.V2;
        }

        /// <summary>
        /// Reads an array item whose handling depends on the bag's own version rather than on the
        /// item's version. The fallback at the end is reached only when a non-V1 bag lacks the key.
        /// </summary>
        protected DataItem<IReadOnlyList<T>> GetOptionalArrayItem<T>(SerializableDataBag src, ushort key)
        {
            if (src.Version == (byte) DescriptiveDataVersion.V1)
            {
                IReadOnlyList<T> value = src.GetArrayPrimitive<T>(key).Values;
                return (value, DetermineVersion(value));
            }
            else
            {
                // On this path the version stored with the item is kept as it is, not worked out
                // again from the contents.
                if (src.TryGetOptionalPrimitive(key, out T[] value, out byte version))
                {
                    return (value, (DescriptiveDataVersion)version);
                }
            }

            return (new T[0], DescriptiveDataVersion.V2);
        }

        /// <summary>
        /// In a V1 bag the value is required. If it is equal, under the FloatComparer, to
        /// defaultValueV1, it is treated as absent. For example, a stored value equal to a default
        /// of 0.0 gives null tagged V2. In other bags, absence is shown by a missing key. The
        /// version byte read there is discarded, because the result is always re-tagged by
        /// DetermineVersion.
        /// </summary>
        protected DataItem<double?> GetOptionalDoubleItem(SerializableDataBag src, ushort key, double defaultValueV1)
        {
            double? value = null;

            if (src.Version == (byte)DescriptiveDataVersion.V1)
            {
                FloatComparer comparer = new FloatComparer();
                double localValue = src.GetPrimitive<double>(key).Value;
                if (comparer.NotEqual(localValue, defaultValueV1))
                {
                    value = localValue;
                }
            }
            else
            {
                if (src.TryGetOptionalPrimitive<double>(key, out double localValue, out byte version))
                {
                    value = localValue;
                }
            }

            return (value, DetermineVersion(value));
        }

        /// <summary>
        /// Works like the double helper, except that the comparer is constructed with an explicit
        /// argument instead of the default constructor.
        /// </summary>
        protected DataItem<float?> GetOptionalFloatItem(SerializableDataBag src, ushort key, float defaultValueV1)
        {
            float? value = null;

            if (src.Version == (byte)DescriptiveDataVersion.V1)
            {
                FloatComparer comparer = new FloatComparer(1.1920929e-07);
                float localValue = src.GetPrimitive<float>(key).Value;
                if (comparer.NotEqual(localValue, defaultValueV1))
                {
                    value = localValue;
                }
            }
            else
            {
                if (src.TryGetOptionalPrimitive<float>(key, out float localValue, out byte version))
                {
                    value = localValue;
                }
            }

            return (value, DetermineVersion(value));
        }

        /// <summary>
        /// A V1 bag always yields a value tagged V1, because no default is compared. Only a missing
        /// key in a later bag gives null tagged V2.
        /// </summary>
        protected DataItem<bool?> GetOptionalBoolItem(SerializableDataBag src, ushort key)
        {
            bool? value = null;

            if (src.Version == (byte)DescriptiveDataVersion.V1)
            {
                bool localValue = src.GetPrimitive<bool>(key).Value;
                value = localValue;
            }
            else
            {
                if (src.TryGetOptionalPrimitive<bool>(key, out bool localValue, out byte version))
                {
                    value = localValue;
                }
            }

            return (value, DetermineVersion(value));
        }

        /// <summary>
        /// The timestamp is stored as a string and parsed with ToDateTime. In a V1 bag, a parsed
        /// value exactly equal to defaultValueV1 becomes null.
        /// </summary>
        protected DataItem<DateTime?> GetOptionalDateTimeItem(SerializableDataBag src, ushort key, DateTime defaultValueV1)
        {
            DateTime? value = null;

            if (src.Version == (byte)DescriptiveDataVersion.V1)
            {
                DateTime localValue = src.GetPrimitive<string>(key).Value.ToDateTime();

                if (!localValue.Equals(defaultValueV1))
                {
                    value = localValue;
                }
            }
            else
            {
                if (src.TryGetOptionalPrimitive<string>(key, out string localValue, out byte version))
                {
                    value = localValue.ToDateTime();
                }
            }

            return (value, DetermineVersion(value));
        }

		/// <summary>
		/// Unlike the overload below, this one ignores the bag version and always treats the key as
		/// optional. The stored byte is converted with ToEnum.
		/// </summary>
		protected DataItem<TEnum?> GetOptionalEnumItem<TEnum>(SerializableDataBag src, ushort key) where TEnum : struct
		{
			TEnum? value = null;
			if (src.TryGetOptionalPrimitive<byte>(key, out byte enumValue, out byte version))
			{
				value = enumValue.ToEnum<TEnum>();
			}

			return (value, DetermineVersion(value));
		}

		/// <summary>
		/// In a V1 bag, the raw byte is compared with defaultValueV1 before conversion, so a
		/// default byte gives null tagged V2.
		/// </summary>
		protected DataItem<TEnum?> GetOptionalEnumItem<TEnum>(SerializableDataBag src, ushort key, byte defaultValueV1) where TEnum : struct
		{
			TEnum? value = null;

			if (src.Version == (byte) DescriptiveDataVersion.V1)
			{
				byte enumValue = src.GetPrimitive<byte>(key).Value;
				if (enumValue != defaultValueV1)
				{
					value = enumValue.ToEnum<TEnum>();
				}
			}
			else
			{
				if (src.TryGetOptionalPrimitive(key, out byte enumValue, out byte version))
				{
					value = enumValue.ToEnum<TEnum>();
				}
			}

			return (value, DetermineVersion(value));
		}
	}
}
