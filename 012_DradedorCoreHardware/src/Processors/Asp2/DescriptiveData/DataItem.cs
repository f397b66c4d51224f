/*
 * Holds one descriptive value together with the format version that introduced it. The implicit
 * conversion lets callers assign a (value, version) tuple, and a null reference-type value such as
 * a string or array is rejected.
 */
using System;

namespace Dradedor.Core.Hardware.Processors.Asp2.DescriptiveData
{
    struct DataItem<T>
    {
        internal DataItem(T value, DescriptiveDataVersion version)
        {
            if (value is null)
            {
                throw new ArgumentNullException(nameof(value), "Empty value given to descriptive data item.");
            }

            Value = value;
            Version = version;
        }

        public T Value { get; }

        public DescriptiveDataVersion Version { get; }

        public static implicit operator DataItem<T>((T value, DescriptiveDataVersion version) primitive)
        {
            return new DataItem<T>(primitive.value, primitive.version);
        }
    }
}
