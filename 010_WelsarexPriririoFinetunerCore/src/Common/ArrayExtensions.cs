/*
 * Copies sub-ranges out of arrays: CopySlice copies one range, and Slices walks the array in steps
 * of count, calling CopySlice for each chunk in order.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Welsarex.Priririo.Finetuner.Core.Common
{
	public static class ArrayExtensions
	{
		public static T[] CopySlice<T>(this T[] source, int index, int length, bool padToLength = false)
		{
			var copyLength = length;
			T[] segment = null;

			// When the range runs past the end, only the remaining elements are copied. For
			// example, length 4 from index 8 of a 10-element array copies 2 elements, into a
			// 4-element array padded with default values when padToLength is set.
			if (source.Length < index + length)
			{
				copyLength = source.Length - index;

				if (padToLength)
				{
					segment = new T[length];
				}
			}

			if (segment == null)
			{
				segment = new T[copyLength];
			}

			Array.Copy(source, index, segment, 0, copyLength);

			return segment;
		}

        [PublicAPI]
		public static IEnumerable<T[]> Slices<T>(this T[] source, int count, bool padToLength = false)
		{
			for (var offset = 0; offset < source.Length; offset += count)
			{
				yield return source.CopySlice(offset, count, padToLength);
			}
		}
	}
}
