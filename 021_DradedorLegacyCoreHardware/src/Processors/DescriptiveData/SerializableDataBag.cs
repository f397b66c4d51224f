using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradedor.Legacy.Core.Hardware.Processors.DescriptiveData
{
    /// <summary>
    /// Represents a data bag that holds structured data about a processor that can be serialized and deserialized.
    /// </summary>
    public class SerializableDataBag
    {
        /// <summary>
        /// Keys are unique per bag: every Add method uses Dictionary.Add, so adding a key twice
        /// throws ArgumentException.
        /// </summary>
        private readonly Dictionary<ushort, Primitive> primitives = new Dictionary<ushort, Primitive>();
        /// <summary>
        /// Nested bags, kept apart from this bag's own primitives.
        /// </summary>
        public List<SerializableDataBag> Children { get; } = new List<SerializableDataBag>();

        /// <summary>
        /// Creates a new instance of the <see cref="SerializableDataBag" /> class.
        /// </summary>
        /// <param name="typeId">The type identifier, used internally by the processor.</param>
        /// <param name="publicId">The public identifier, used to uniquely identify the object to the user.</param>
        /// <param name="version">The version number that represents the semantics of the contained data.</param>
        public SerializableDataBag(short typeId, short publicId, byte version)
        {
            TypeId = typeId;
            PublicId = publicId;
            Version = version;
        }

        /// <summary>
        /// Gets the type identifier, used internally by the processor.
        /// </summary>
        public short TypeId { get; }

        /// <summary>
        /// Gets the public identifier, used to uniquely identify the object to the user.
        /// </summary>
        public short PublicId { get; }

        /// <summary>
        /// Gets the version number that represents the semantics of the contained data.
        /// </summary>
        public byte Version { get; }

        /// <summary>
        /// Gets all recorded primitives by their key.
        /// </summary>
        public IReadOnlyDictionary<ushort, Primitive> Primitives => primitives;

        /// <summary>
        /// Appends a value to the data bag with a unique key, pre-defined by the specific type and version identified by this data bag.
        /// The appended value will then be accessible using the specified key.
        /// </summary>
        /// <typeparam name="T">Generic type parameter of the value given as parameter. Must be a serializable primitive value type.</typeparam>
        /// <param name="key">The key of the appended value. Must be one of the constants defined in a *Keys class.</param>
        /// <param name="source">The source value.</param>
        /// <param name="version">The version of the specific parameter.</param>
        /// <exception cref="ArgumentException">Thrown if a non-serializable value types is added.</exception>
        public void AddValue<T>(ushort key, T source, byte version)
            where T : struct
        {
            // Only the scalar types listed in IsSerializableType are accepted. Other structs,
            // enums included, are rejected here; enums are accepted only through AddArray.
            if (!IsSerializableType(typeof(T)))
            {
                throw new ArgumentException(PrependId($"Non-serializable type ({typeof(T)}) passed to AddValue."));
            }

            // Stored boxed, so GetPrimitive<T> later matches only the exact same type, not a wider
            // or narrower numeric type.
            primitives.Add(key, new Primitive(source, version));
        }

        /// <summary>
        /// Appends a string value to the data bag with a unique key.
        /// </summary>
        /// <param name="key">The key of the appended value. Must be one of the constants defined in a *Keys class.</param>
        /// <param name="source">The string to add.</param>
        /// <param name="version">The version of the specific parameter.</param>
        public void AddString(ushort key, string source, byte version)
        {
            // The string is stored without a type check, since string is always in the
            // serializable set.
            primitives.Add(key, new Primitive(source, version));
        }

        /// <summary>
        /// Appends a list of values to the data bag with a unique key, pre-defined by the specific type and version identified by this data bag.
        /// </summary>
        /// <typeparam name="T">Generic type parameter of the value given as parameter. Must be a serializable primitive value type or an enum.</typeparam>
        /// <param name="key">The key of the appended value. Must be one of the constants defined in a *Keys class.</param>
        /// <param name="source">The source array of values.</param>
        /// <param name="version">The version of the specific parameter.</param>
        /// <exception cref="ArgumentException">Thrown if an array of non-serializable value types is added.</exception>
        public void AddArray<T>(ushort key, IReadOnlyList<T> source, byte version)
        {
            // Takes a snapshot, so later changes to the caller's list do not reach the bag. A null
            // source throws here, before any type check.
            var buffer = source.ToArray();

            var elementType = typeof(T);
            // Enums are checked and stored by their underlying integer type, so an enum based on
            // int passes as int.
            var enumType = elementType.IsEnum;
            if (enumType)
            {
                elementType = Enum.GetUnderlyingType(elementType);
            }

            // The enum flag bypasses the type check. An enum with any underlying type is accepted,
            // including char-sized ones outside the list.
            if (!IsSerializableType(elementType) && !enumType)
            {
                throw new ArgumentException(PrependId($"Array with non-serializable element type ({elementType}) passed to AddArray."));
            }

            // Enum values are converted element by element into an array of the underlying type. A
            // stored array then never holds enum instances, only plain integers.
            if (enumType)
            {
                // This is required to support serialization in the backup methods.
                var array = Array.CreateInstance(elementType, buffer.Length);
                for (var i = 0; i < buffer.Length; i++)
                {
                    // Convert.ChangeType turns each enum value into its underlying integer. For
                    // example, an enum member with value 3 becomes the int 3.
                    array.SetValue(Convert.ChangeType(buffer.GetValue(i), elementType), i);
                }

                primitives.Add(key, new Primitive(array, version));
            }
            else
            {
                // Non-enum arrays are stored as the T[] snapshot itself.
                primitives.Add(key, new Primitive(buffer, version));
            }
        }

        /// <summary>
        /// Fetches the data from the specified key.
        /// </summary>
        /// <typeparam name="T">Generic type parameter of the value to retrieve. The value must have been added with the <see cref="AddValue{T}(ushort, T, byte)" /> or the <see cref="AddString(ushort, string, byte)" /> method.</typeparam>
        /// <param name="key">The key of the value to retrieve. Must be one of the constants defined in a *Keys class.</param>
        /// <returns>The data stored at the specified key.</returns>
        /// <exception cref="ArgumentException">Thrown if a value could not be retrieved from the specified key.</exception>
        public (T Value, byte Version) GetPrimitive<T>(ushort key)
        {
            // A missing key throws rather than returning a default. Use TryGetOptionalPrimitive
            // for keys that may be absent.
            if (!primitives.TryGetValue(key, out var primitive))
            {
                throw new ArgumentException(PrependId($"Item with key {key} does not exist."));
            }

            T value = default;
            // This is an exact runtime type match on the boxed value, with no numeric conversion.
            // A value added as byte cannot be read as int.
            if (primitive.Value is T typedValue)
            {
                value = typedValue;
            }
            else if (primitive.Value == null && !typeof(T).IsValueType)
            {
                value = default;
            }
            else
            {
                throw new ArgumentException(PrependId($"Type mismatch in GetPrimitive. Expected:{typeof(T)} Actual:{primitive.Value?.GetType()} (Version:{primitive.Version})"));
            }

            return (value, primitive.Version);
        }

        /// <summary>
        /// Fetches the data stored in a specific key as an array.
        /// </summary>
        /// <typeparam name="T">Generic type parameter of the value to retrieve. This type must exist in the array recorded in the data bag.</typeparam>
        /// <param name="key">The key of the value to retrieve. Must be one of the constants defined in a *Keys class.</param>
        /// <returns>The data stored at the specified key.</returns>
        /// <exception cref="ArgumentException">Thrown if a value could not be retrieved from the specified key.</exception>
        public (IReadOnlyList<T> Values, byte Version) GetArrayPrimitive<T>(ushort key)
        {
            // Mirrors AddArray: an enum request is compared against the underlying integer element
            // type that AddArray stored.
            var elementType = typeof(T);
            var enumType = elementType.IsEnum;
            if (enumType)
            {
                elementType = Enum.GetUnderlyingType(elementType);
            }

            if (!primitives.TryGetValue(key, out var primitive))
            {
                throw new ArgumentException(PrependId($"Item with key {key} does not exist."));
            }

            // The stored value must be an array whose element type is exactly the requested (or
            // underlying) type, and that type must be serializable.
            if (!primitive.Value.GetType().IsArray || !IsSerializableType(elementType) || primitive.Value.GetType().GetElementType() != elementType)
            {
                throw new ArgumentException(PrependId($"Type mismatch in GetArrayPrimitive. Expected:{elementType} Actual:{primitive.Value.GetType()}"));
            }

            var values = (T[])primitive.Value;
            // A new array is returned on every call, so callers cannot change the stored data
            // through the result.
            var typedValues = new T[values.Length];
            if (enumType)
            {
                for (var i = 0; i < values.Length; i++)
                {
                    // Each underlying integer is converted back to the enum type T. An empty
                    // stored array gives an empty result.
                    typedValues.SetValue(Convert.ChangeType(values[i], typeof(T)), i);
                }
            }
            else
            {
                values.CopyTo(typedValues, 0);
            }

            return (typedValues, primitive.Version);
        }

        /// <summary>
        /// Fetches the <see cref="Primitive" /> stored in the specified key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The <see cref="Primitive" /> stored at the specified key.</returns>
        /// <exception cref="ArgumentException">Thrown if a value could not be retrieved from the specified key.</exception>
        public Primitive GetPrimitive(ushort key)
        {
            // Returns the stored Primitive itself, with its value and version, for callers that
            // handle the type on their own.
            if (!primitives.TryGetValue(key, out var primitive))
            {
                throw new ArgumentException(PrependId($"Item with key {key} does not exist."));
            }

            return primitive;
        }

        /// <summary>
        /// Tries to retrieve the data from the specified key.
        /// </summary>
        /// <typeparam name="T">Generic type parameter of the value to retrieve. The value must have been added with the <see cref="AddValue{T}(ushort, T, byte)" /> or the <see cref="AddString(ushort, string, byte)" /> method.</typeparam>
        /// <param name="key">The key of the value to retrieve. Must be one of the constants defined in a *Keys class.</param>
        /// <param name="value">The retrieved value.</param>
        /// <param name="version">The version of the retrieved value.</param>
        /// <returns>True if the value was found; otherwise, false. If the value was not found, the out variable value will be set to the default value of the type specified in <typeparamref name="T" />.</returns>
        public bool TryGetOptionalPrimitive<T>(ushort key, out T value, out byte version)
        {
            // Checks first, so an absent key gives false. A present key of the wrong type still
            // throws from GetPrimitive<T>.
            if (primitives.ContainsKey(key))
            {
                (value, version) = GetPrimitive<T>(key);
                return true;
            }

            value = default;
            // When the key is absent the version reads as 0, so 0 alone cannot tell a missing
            // value from one added at version 0.
            version = 0;
            return false;
        }

        private static bool IsSerializableType(Type type)
        {
            // This is the full set of types a bag can hold. Adding a type here also means handling
            // it wherever bags are serialized.
            return type == typeof(bool) || type == typeof(sbyte) || type == typeof(byte) || type == typeof(short) || type == typeof(ushort) || type == typeof(int) || type == typeof(uint) || type == typeof(long) || type == typeof(ulong) || type == typeof(float) || type == typeof(double) || type == typeof(string);
        }

        private string PrependId(string message)
        {
            // Puts the bag's identity in front of every exception message. For example, type 0x12
            // and id 0x3 give "type:0012|id:0003".
            return $"Data bag [type:{TypeId:X4}|id:{PublicId:X4}|version:{Version}]: " + message;
        }
    }
}
