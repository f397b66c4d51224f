using Welsarex.Priririo.Finetuner.Core.Common;
using System;
using System.Linq;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.Common
{
    /// <summary>
    /// Lookup helpers used by the data objects to read values and find sub-records.
    /// </summary>
    public static class DescriptiveDataExtensions
    {
        /// <summary>
        /// Gets the value from a <see cref="DescriptiveData.GetValue(int)"/>. 
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="id">The description data.</param>
        /// <returns>The value of type <see cref="T"/> or the default value of <see cref="T"/>, i.e. <see langword="null"/> in 
        /// case of a reference type.</returns>
        public static T GetValue<T>(this DescriptiveData descriptiveData, int id)
        {
            object result = descriptiveData.GetValue(id);

            // A value of another type, such as an Int32 asked for as a byte, is treated as missing
            // and gives default(T), not a cast.
            if (result is T)
            {
                return (T)result;
            }

            return default(T);
        }

        /// <summary>
        /// Gets the value of an item with the same id as <see cref="DescriptiveData.Values"/> of <see cref="descriptiveData"/>
        /// </summary>
        /// <param name="id">The id of the value to be returned.</param>
        /// <param name="descriptiveData">An extension method for <see cref="DescriptiveData"/>.</param>
        /// <returns>The value that corresponds to the object with matching id, <see langword="null"/> if not found</returns>
        public static object GetValue(this DescriptiveData descriptiveData, int id)
        {
            if (descriptiveData == null)
            {
                throw new ArgumentNullException(nameof(descriptiveData)); 
            }

            // Returns the first value with this id; null when the id is absent, including when the
            // stored value itself is null.
            IdValue foundItem = descriptiveData.Values?.FirstOrDefault(ij => ij.Id == id);

            return foundItem?.Value;
        }

        /// <summary>
        /// Returns <paramref name="descriptiveData"/> if it describes <see cref="T"/>, otherwise the first of its direct
        /// <see cref="DescriptiveData.Items"/> of type <see cref="T"/>.
        /// </summary>
        /// <typeparam name="T">Any type deserializable by the <see cref="DescriptiveDataSerializer"/> class.</typeparam>
        /// <param name="descriptiveData">An extension method for <see cref="DescriptiveData"/>.</param>
        /// <returns>The <see cref="DescriptiveData"/> corresponding to <see cref="T"/> or <see langword="null"/> if the object was not found.</returns>
        public static DescriptiveData Get<T>(this DescriptiveData descriptiveData)
        {
            if (descriptiveData == null)
            {
                throw new ArgumentNullException(nameof(descriptiveData));
            }

            if (descriptiveData.DescribedType == typeof(T))
            {
                return descriptiveData;
            }

            // Searches only direct children, not deeper levels; returns null if none match.
            return descriptiveData.Items?.FirstOrDefault(ik => ik.DescribedType == typeof(T));
        }
    }
}
