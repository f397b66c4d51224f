/*
 * Extension methods that treat double sequences as vectors or signals: comparing with a tolerance,
 * slicing, downsampling, convolution, element-wise arithmetic and averaging. Methods without the
 * Ip suffix return new arrays, and methods ending in Ip change the array passed in. Where lengths
 * differ, Add, Subtract and the first Slice treat missing elements as zero. DividePointwiseIp and
 * Slice with indices index directly, and Average throws. Multiply and Pow on two arrays mean
 * convolution, not an element-wise product.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welsarex.Core.Math
{
    public static class NumericalExtensions
    {
        public static bool SequenceEpsilonEquals(this IEnumerable<double> a, IEnumerable<double> b, bool absolute, double precision)
        {
            // True only if both sequences have the same length and each pair, taken in order, is
            // equal under the EpsilonComparer built from absolute and precision.
            return a.SequenceEqual(b, new EpsilonComparer(absolute, precision));
        }

        public static double[] ToVector(this IEnumerable<double> vec)
        {
            // An array is returned as it is, not copied, so changing the result changes the
            // caller's array. Any other sequence is copied with ToArray.
            if (vec is Array)
            {
                return (double[])vec;
            }

            return vec.ToArray();
        }

        public static IEnumerable<double> Slice(this IEnumerable<double> input, int start, int length)
        {
            if (length < 0)
            {
                throw new ArgumentException("Length of sequence must be equal or greater than zero!");
            }

            var inputVector = input.ToVector();
            var newVec = new double[length];

            for (var i = 0; i < length; i++)
            {
                // Positions past the end of the input are filled with 0.0, so Slice([1,2,3], 1, 4)
                // gives [2,3,0,0]. A negative start passes this test and then throws
                // IndexOutOfRangeException.
                newVec[i] = (start + i) <= inputVector.Length - 1 ? inputVector[start + i] : 0.0;
            }

            return newVec;
        }

        public static IEnumerable<double> Slice(this IEnumerable<double> input, int[] indices)
        {
            var inputVector = input.ToVector();
            var newVec = new double[indices.Length];

            for (var i = 0; i < indices.Length; i++)
            {
                // Each index must lie within the input. Repeated indices and any order are
                // allowed, so indices [2,0,2] on [5,6,7] give [7,5,7].
                newVec[i] = inputVector[indices[i]];
            }

            return newVec;
        }

        public static IEnumerable<double> DownSample(this IEnumerable<double> input, int decimation)
        {
            // The decimation must be between 1 and the input length, inclusive. For sequences that
            // are not arrays, each ToVector call makes a new copy.
            if (decimation < 1 || decimation > input.ToVector().Length)
            {
                throw new ArgumentOutOfRangeException(nameof(decimation), decimation, "The value is out of range");
            }

            if (decimation == 1)
            {
                return input.ToArray();
            }

            // Keeps every element whose index is a multiple of decimation, starting at index 0.
            // The length uses integer division, so 7 elements with decimation 3 give length 2,
            // taken from indices 0 and 3, and index 6 is dropped.
            var newVec = new double[input.ToVector().Length / decimation];
            var inputVec = input.ToVector();

            for (var i = 0; i < newVec.Length; i++)
            {
                newVec[i] = inputVec[i * decimation];
            }

            return newVec;
        }

        public static double[] Conv(this double[] s1, double[] s2)
        {
            // making no assumption about which one is shorter, although usually the shorter one is the kernel
            int s1Length = s1.Length;
            int s2Length = s2.Length;
            // Full linear convolution: result[k] is the sum of s1[j]*s2[k-j], with length
            // s1Length+s2Length-1. Each branch runs three loops: a head where the overlap grows, a
            // middle where the shorter array lies wholly inside the longer one, and a tail where
            // the overlap shrinks. The branch choice makes j always run over the shorter array.
            // Example: [1,2] conv [1,1,1] gives 1, 1+2, 1+2 and 2, that is [1,3,3,2].
            int resLength = s1Length + s2Length - 1;
            double[] result = new double[resLength];

            if (s1Length <= s2Length)
            {
                for (var i = 0; i < s1Length; i++)
                {
                    for (var j = 0; j <= i; j++)
                    {
                        result[i] += s1[j] * s2[i - j];
                    }
                }

                for (var i = s1Length; i < s2Length; i++)
                {
                    for (var j = 0; j < s1Length; j++)
                    {
                        result[i] += s1[j] * s2[i - j];
                    }
                }

                for (var i = s2Length; i < resLength; i++)
                {
                    // j starts at i-s2Length+1 so that i-j stays below s2Length. In the example
                    // above, i=3 gives j=1 and 2*1.
                    for (var j = i - s2Length + 1; j < s1Length; j++)
                    {
                        result[i] += s1[j] * s2[i - j];
                    }
                }
            }
            else
            {
                for (var i = 0; i < s2Length; i++)
                {
                    for (var j = 0; j <= i; j++)
                    {
                        result[i] += s1[i - j] * s2[j];
                    }
                }

                for (var i = s2Length; i < s1Length; i++)
                {
                    for (var j = 0; j < s2Length; j++)
                    {
                        result[i] += s1[i - j] * s2[j];
                    }
                }

                for (var i = s1Length; i < resLength; i++)
                {
                    for (var j = i - s1Length + 1; j < s2Length; j++)
                    {
                        result[i] += s1[i - j] * s2[j];
                    }
                }
            }

            return result;
        }

        public static double GetMin(this IEnumerable<double> input)
        {
            var it = input.GetEnumerator();
            // The first element is the starting value, and the result of MoveNext is not checked.
            // A NaN never replaces the running value, because comparisons with NaN are false, but
            // a NaN in the first position stays as the result.
            it.MoveNext();

            var min = it.Current;
            while (it.MoveNext())
            {
                if (it.Current < min)
                {
                    min = it.Current;
                }
            }

            return min;
        }

        public static double GetMax(this IEnumerable<double> input)
        {
            var it = input.GetEnumerator();
            it.MoveNext();

            // Despite its name, min holds the running maximum here. The NaN behaviour is the same
            // as in GetMin.
            var min = it.Current;
            while (it.MoveNext())
            {
                if (it.Current > min)
                {
                    min = it.Current;
                }
            }

            return min;
        }

        public static double[] Subtract(this double[] s1, double[] s2)
        {
            // The result takes the longer length, with missing elements treated as zero: [5,5,5]
            // minus [1,2] gives [4,3,5].
            var larger = System.Math.Max(s1.Length, s2.Length);
            var res = new double[larger];

            for (var i = 0; i < larger; i++)
            {
                res[i] = (i < s1.Length ? s1[i] : 0.0) - (i < s2.Length ? s2[i] : 0.0);
            }

            return res;
        }

        public static double[] Subtract(this double[] s1, double scalar)
        {
            // The scalar is spread to s1's length, so the result has s1's length.
            var s2 = new double[s1.Length];

            for (var i = 0; i < s2.Length; i++)
            {
                s2[i] = scalar;
            }

            return Subtract(s1, s2);
        }

        public static double[] Add(this double[] s1, double[] s2)
        {
            var larger = System.Math.Max(s1.Length, s2.Length);
            var res = new double[larger];

            for (var i = 0; i < larger; i++)
            {
                res[i] = (i < s1.Length ? s1[i] : 0.0) + (i < s2.Length ? s2[i] : 0.0);
            }

            return res;
        }

        public static double[] Add(this double[] s1, double scalar)
        {
            var s2 = new double[s1.Length];

            for (var i = 0; i < s2.Length; i++)
            {
                s2[i] = scalar;
            }

            return Add(s1, s2);
        }

        public static void MultiplyPointwiseIp(this double[] input, double[] rightOperand)
        {
            for (var i = 0; i < input.Length; i++)
            {
                // Keeps input's length. Extra right-hand elements are ignored, and missing ones
                // multiply by zero, so [2,3,4] times [10] becomes [20,0,0].
                input[i] *= (i < rightOperand.Length) ? rightOperand[i] : 0;
            }
        }

        public static void MultiplyPointwiseIp(this double[] input, double rightOperand)
        {
            var s2 = new double[input.Length];

            for (var i = 0; i < s2.Length; i++)
            {
                s2[i] = rightOperand;
            }

            MultiplyPointwiseIp(input, s2);
        }

        public static void DividePointwiseIp(this double[] input, double[] rightOperand)
        {
            for (var i = 0; i < input.Length; i++)
            {
                // rightOperand must be at least as long as input. Division by zero gives infinity
                // or NaN under IEEE doubles rather than an exception.
                input[i] /= rightOperand[i];
            }
        }

        public static void DividePointwiseIp(this double[] input, double rightOperand)
        {
            var s2 = new double[input.Length];

            for (var i = 0; i < s2.Length; i++)
            {
                s2[i] = rightOperand;
            }

            DividePointwiseIp(input, s2);
        }

        /// <summary>
        /// Convolve signal with itself recursively
        /// </summary>
        /// <param name="input"></param>
        /// <param name="n">number of times to convolve</param>
        /// <returns></returns>
        public static double[] Pow(this double[] input, uint n)
        {
            // For n of 0 or 1, a copy of input is returned. Otherwise input is convolved with
            // itself n-1 times, and the length grows to n*(len-1)+1: [1,1] with n=3 gives [1,2,1]
            // and then [1,3,3,1].
            var res = input.ToArray();
            for (var i = 1; i < n; i++)
            {
                res = res.Conv(input);
            }

            return res;
        }

        // multiply is a synonim for convolution
        public static double[] Multiply(this double[] s1, double[] s2)
        {
            return s1.Conv(s2);
        }

        public static double[] Multiply(this double[] input, double factor)
        {
            // Scales a copy, so the input is not changed.
            var res = input.ToArray();
            res.MultiplyIp(factor);

            return res;
        }

        public static void MultiplyIp(this double[] input, double factor)
        {
            for (var i = 0; i < input.Length; i++)
            {
                input[i] *= factor;
            }
        }

        /// <summary>
        /// If toBeAdded is no longer than toBeChanged, the sum is written into toBeChanged in
        /// place. Otherwise a new array of toBeAdded's length replaces it through ref, for example
        /// [1,2] plus [1,1,1] becomes [2,3,1], and other references to the old array do not see the
        /// sum.
        /// </summary>
        public static void AddIp(this double[] toBeAdded, ref double[] toBeChanged)
        {
            if (toBeAdded.Length <= toBeChanged.Length)
            {
                for (var i = 0; i < toBeChanged.Length; i++)
                {
                    toBeChanged[i] += (toBeAdded.Length > i) ? toBeAdded[i] : 0.0;
                }
            }
            else
            {
                var newVector = new double[toBeAdded.Length];

                for (var i = 0; i < newVector.Length; i++)
                {
                    newVector[i] = ((toBeChanged.Length > i) ? toBeChanged[i] : 0.0) + toBeAdded[i];
                }

                toBeChanged = newVector;
            }
        }

        public static double[] Tail(this double[] input, int headSize)
        {
            if (headSize < 0)
            {
                throw new ArgumentException("Size of head to remove must be equal or greater than zero!");
            }

            // Drops the first headSize elements: Tail([1,2,3], 1) gives [2,3]. A headSize larger
            // than the length makes the slice length negative, and Slice throws ArgumentException.
            return input.Slice(headSize, input.Length - headSize).ToVector();
        }

        public static void AbsPointwiseIp(this double[] input)
        {
            for (var i = 0; i < input.Length; i++)
            {
                input[i] = System.Math.Abs(input[i]);
            }
        }

        public static double[] AbsPointwise(this double[] input)
        {
            double[] res = input.ToArray();
            res.AbsPointwiseIp();

            return res;
        }

        public static double[] Average(this IEnumerable<double[]> sequences)
        {
            // The sequence is enumerated several times (Count, First, Aggregate and Count again),
            // so it must yield the same arrays each time. An empty sequence gives an empty array.
            if (sequences.Count() == 0)
            {
                return new double[0];
            }

            var len = sequences.First().Length;
            // Each step returns a new summed array through Add, starting from zeros. Any array
            // whose length differs from the first one's throws.
            var ret = sequences.Aggregate(new double[len], (acc, x) => {
                if (x.Length != len)
                {
                    throw new System.ArgumentException("All sequences must be of the same length if they are to be averaged.");
                }

                return acc.Add(x);
            });

            // Multiplies by the reciprocal of the count: [1,3] and [3,5] sum to [4,8] and become
            // [2,4].
            ret.MultiplyIp(1.0 / sequences.Count());

            return ret;
        }
    }
}
