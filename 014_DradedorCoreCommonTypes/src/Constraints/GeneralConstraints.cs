/*
 * Argument checks that throw ArgumentException when a dictionary lacks a key or when integers
 * differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradedor.Core.CommonTypes.Constraints
{
    public static class GeneralConstraints
    {
        public static void ValidateKey<TKey, TValue>(TKey key, IReadOnlyDictionary<TKey, TValue> dictionary)
            {
                if (!dictionary.ContainsKey(key))
                {
                    throw new ArgumentException($"The key '{key}' is not supported.");
                }
            }

        /// <summary>
        /// Compares every value with the first: 3, 3, 4 throws and lists all three, while an empty
        /// call passes because Any never runs the lambda.
        /// </summary>
        public static void ValidateAllEqual(params int[] values)
        {
            if (values.Any(v => !v.Equals(values.First())))
            {
                throw new ArgumentException($"Not all given values are identical: {string.Join(", ", values)}");
            }
        }
    }
}
