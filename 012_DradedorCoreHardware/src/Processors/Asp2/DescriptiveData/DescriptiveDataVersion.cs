/*
 * Closed set of format versions, each registered by its byte value so that a stored byte converts
 * back to the same shared instance; converting an unregistered byte throws KeyNotFoundException.
 */
using System.Collections.Generic;

namespace Dradedor.Core.Hardware.Processors.Asp2.DescriptiveData
{
    sealed class DescriptiveDataVersion
    {
        private readonly byte value;

        /// <summary>
        /// Declared before V1 and V2 so it is initialized first, because their constructor adds to
        /// it.
        /// </summary>
        private static readonly SortedDictionary<byte, DescriptiveDataVersion> values = 
            new SortedDictionary<byte, DescriptiveDataVersion>();

        private DescriptiveDataVersion(byte v)
        {
            this.value = v;
            values.Add(value, this);
        }

        public static readonly DescriptiveDataVersion V1 = new DescriptiveDataVersion(1);
        public static readonly DescriptiveDataVersion V2 = new DescriptiveDataVersion(2);

        public static implicit operator DescriptiveDataVersion(byte value)
        {
            return values[value];
        }

        public static implicit operator byte(DescriptiveDataVersion version)
        {
            return version.value;
        }
    }
}
