/*
 * Version tags form a fixed set of instances, one per byte value, and convert implicitly to and
 * from byte.
 */
using System.Collections.Generic;

namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData
{
    public sealed class DescriptiveDataVersion
    {
        private readonly byte value;
    
        /// <summary>
        /// Declared before V1 and V2 so that static initialization creates the dictionary before
        /// their constructors register in it. Moving it below them would make those constructors
        /// fail.
        /// </summary>
        private static readonly SortedDictionary<byte, DescriptiveDataVersion> values = new SortedDictionary<byte, DescriptiveDataVersion>();

        public static readonly DescriptiveDataVersion V1 = new DescriptiveDataVersion(1);

        public static readonly DescriptiveDataVersion V2 = new DescriptiveDataVersion(2);
    
        private DescriptiveDataVersion(byte v)
        {
            this.value = v;
            values.Add(value, this);
        }
    
        public static implicit operator DescriptiveDataVersion(byte value)
        {
            // Returns the registered instance; a byte other than 1 or 2 throws
            // KeyNotFoundException.
            return values[value];
        }

        public static implicit operator byte(DescriptiveDataVersion version)
        {
            return version.value;
        }
    }
}
