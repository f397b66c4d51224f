/*
 * Builds and uses the Huffman tables of the DEFLATE format: the fixed literal/length and distance
 * codes, canonical code assignment from bit lengths, and bit-by-bit decoding trees. Frequencies go
 * through ComputeCodeLengths to get length-limited lengths, then CreateCodes turns those lengths
 * into codes, and BuildTrees turns codes into trees. EncodeLength and EncodeDistance map match
 * values to symbols plus extra bits. EncodeCodeLengths run-length packs a length array for
 * transmission. FixedCodesCost prices the fixed tables so they can be compared with a dynamic
 * code. All the shared tables are filled once, in the static constructor.
 */
using System;

namespace Welsarex.Priririo.SignalProcessing
{
    internal sealed class Compression
    {
        /// <summary>
        /// Fixed literal/length code with 288 entries, indexed by symbol; each entry holds an
        /// MSB-first code value and its bit length.
        /// </summary>
        internal static HuffmanCode[] FixedLiteralCodes;
        internal static HuffmanCode[] FixedDistanceCodes;
        internal static HuffmanTrees FixedTrees;
        /// <summary>
        /// Order in which the 19 code-length-alphabet lengths are listed; symbols 16, 17 and 18
        /// come first.
        /// </summary>
        internal static readonly int[] CodeLengthOrder;
        /// <summary>
        /// Base match length for length symbols 257..285; index is symbol minus 257.
        /// </summary>
        internal static readonly int[] LengthBase;
        internal static readonly int[] LengthExtraBits;
        internal static readonly int[] DistanceBase;
        internal static readonly int[] DistanceExtraBits;

        static Compression()
        {
            FixedLiteralCodes = new HuffmanCode[288];
            FixedDistanceCodes = new HuffmanCode[32];

            CodeLengthOrder = new[] { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };

            LengthBase = new[]
            {
                3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31,
                35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258
            };

            // Indices 0-7 keep 0, then every group of four gains one bit: 8-11 get 1 and 24-27 get
            // 5. Index 28 (length 258) stays 0.
            LengthExtraBits = new int[29];
            int extraBits = 0;
            for (int i = 8; i < 28; i++)
            {
                if (i % 4 == 0)
                {
                    extraBits++;
                }
                LengthExtraBits[i] = extraBits;
            }

            DistanceBase = new[]
            {
                1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193,
                257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577
            };

            // Indices 0-3 keep 0, then every pair gains one bit: 4-5 get 1 and 28-29 get 13.
            DistanceExtraBits = new int[30];
            extraBits = 0;
            for (int i = 4; i < 30; i++)
            {
                if (i % 2 == 0)
                {
                    extraBits++;
                }
                DistanceExtraBits[i] = extraBits;
            }

            // Fixed code ranges: 0-143 use 8 bits, 144-255 use 9, 256-279 use 7 and 280-287 use 8.
            // Within each range the code values are consecutive.
            for (int i = 0; i <= 143; i++)
            {
                FixedLiteralCodes[i].Code = 48 + i;
                FixedLiteralCodes[i].Length = 8;
            }
            for (int i = 144; i <= 255; i++)
            {
                FixedLiteralCodes[i].Code = 400 + i - 144;
                FixedLiteralCodes[i].Length = 9;
            }
            for (int i = 256; i <= 279; i++)
            {
                FixedLiteralCodes[i].Code = i - 256;
                FixedLiteralCodes[i].Length = 7;
            }
            for (int i = 280; i <= 287; i++)
            {
                FixedLiteralCodes[i].Code = 192 + i - 280;
                FixedLiteralCodes[i].Length = 8;
            }
            for (int i = 0; i <= 31; i++)
            {
                FixedDistanceCodes[i].Code = i;
                FixedDistanceCodes[i].Length = 5;
            }

            // Runs last because BuildTrees reads the code arrays filled above.
            FixedTrees = BuildTrees(FixedLiteralCodes, FixedDistanceCodes);
        }

        /// <summary>
        /// Total bits when each symbol count is multiplied by its code length; lengths must be at
        /// least as long as counts.
        /// </summary>
        internal static int WeightedSum(int[] counts, int[] lengths)
        {
            int sum = 0;
            for (int i = 0; i < counts.Length; i++)
            {
                sum += counts[i] * lengths[i];
            }
            return sum;
        }

        /// <summary>
        /// Bit cost of the symbols under the fixed codes. Literal counts may have at most 288
        /// entries and distance counts at most 32, or indexing throws.
        /// </summary>
        internal static int FixedCodesCost(int[] literalCounts, int[] distanceCounts)
        {
            int sum = 0;
            for (int i = 0; i < literalCounts.Length; i++)
            {
                sum = sum + literalCounts[i] * FixedLiteralCodes[i].Length;
            }
            for (int i = 0; i < distanceCounts.Length; i++)
            {
                sum += distanceCounts[i] * FixedDistanceCodes[i].Length;
            }
            return sum;
        }

        /// <summary>
        /// Builds canonical codes whose lengths match the given array; zero-length symbols get no
        /// code.
        /// </summary>
        internal static HuffmanCode[] CreateCodes(int[] lengths)
        {
            HuffmanCode[] codes = new HuffmanCode[lengths.Length];
            for (int i = 0; i < lengths.Length; i++)
            {
                codes[i].Length = lengths[i];
            }
            AssignCodes(codes);
            return codes;
        }

        internal static void AssignCodes(HuffmanCode[] codes)
        {
            // codes must be non-empty, since element 0 seeds the maximum.
            int maxLength = codes[0].Length;
            for (int i = 1; i < codes.Length; i++)
            {
                if (maxLength < codes[i].Length)
                {
                    maxLength = codes[i].Length;
                }
            }

            int[] lengthCounts = new int[maxLength + 1];
            for (int i = 0; i < codes.Length; i++)
            {
                lengthCounts[codes[i].Length]++;
            }

            int[] nextCode = new int[maxLength + 1];
            int code = 0;
            // Zero-length symbols were counted in slot 0; clearing it keeps them from shifting the
            // first code of length 1.
            lengthCounts[0] = 0;
            for (int bits = 1; bits <= maxLength; bits++)
            {
                // The first code of each length is the previous length's first code plus its
                // count, doubled. For lengths {2,1,3,3}: nextCode[1]=0, nextCode[2]=2,
                // nextCode[3]=6, so the symbols get 10, 0, 110 and 111.
                code = (code + lengthCounts[bits - 1]) << 1;
                nextCode[bits] = code;
            }

            for (int i = 0; i < codes.Length; i++)
            {
                int length = codes[i].Length;
                // Within one length, codes are handed out in ascending symbol order.
                if (length == 0)
                {
                    continue;
                }
                codes[i].Code = nextCode[length];
                nextCode[length]++;
            }
        }

        internal static HuffmanTrees BuildTrees(HuffmanCode[] literalCodes, HuffmanCode[] distanceCodes)
        {
            return new HuffmanTrees { Literals = BuildTree(literalCodes), Distances = BuildTree(distanceCodes) };
        }

        /// <summary>
        /// Produces a binary decoding tree. Following Zero/One children bit by bit from the most
        /// significant bit reaches a leaf holding the symbol.
        /// </summary>
        internal static HuffmanNode BuildTree(HuffmanCode[] codes)
        {
            CodeEntry[] entries = new CodeEntry[codes.Length];
            int count = 0;
            for (int i = 0; i < codes.Length; i++)
            {
                // Unused symbols are left out, so the tree only contains codes that can occur.
                if (codes[i].Length <= 0)
                {
                    continue;
                }
                CodeEntry entry = default(CodeEntry);
                entry.Code = codes[i];
                // The symbol is the array index, stored in 16 bits.
                entry.Symbol = (ushort)i;
                entries[count++] = entry;
            }
            return BuildNode(entries, count, 0, 0);
        }

        /// <summary>
        /// Recursively splits the entries by their next bit. Every entry reaching depth d shares
        /// its first d bits with prefix.
        /// </summary>
        private static HuffmanNode BuildNode(CodeEntry[] entries, int count, int prefix, int depth)
        {
            CodeEntry[] zeros = new CodeEntry[count];
            CodeEntry[] ones = new CodeEntry[count];
            HuffmanNode node = new HuffmanNode();
            node.IsLeaf = false;
            int oneCount = 0;
            int zeroCount = 0;

            for (int i = 0; i < count; i++)
            {
                CodeEntry entry = entries[i];
                // An entry whose length equals the depth has been fully consumed, so this node is
                // its leaf.
                if (entry.Code.Length == depth && entry.Code.Code == prefix)
                {
                    node.IsLeaf = true;
                    node.Symbol = entry.Symbol;
                    continue;
                }

                // Picks bit number length-depth-1, counting from the least significant bit, which
                // is the next bit from the top. For code 110 of length 3 at depth 0, this is bit
                // 2, which is 1.
                if (((entry.Code.Code >> entry.Code.Length - depth - 1) & 1) != 0)
                {
                    ones[oneCount++] = entry;
                }
                else
                {
                    zeros[zeroCount++] = entry;
                }
            }

            // A leaf drops any other entries that were partitioned here.
            if (node.IsLeaf)
            {
                return node;
            }
            if (zeroCount > 0)
            {
                node.Zero = BuildNode(zeros, zeroCount, prefix << 1, depth + 1);
            }
            if (oneCount > 0)
            {
                node.One = BuildNode(ones, oneCount, prefix << 1 | 1, depth + 1);
            }
            return node;
        }

        /// <summary>
        /// Reverse of EncodeLength: gives the base length and extra-bit count for symbols 257..285,
        /// without the extra value.
        /// </summary>
        internal static void GetLength(int symbol, out int length, out int extraBits)
        {
            length = LengthBase[symbol - 257];
            extraBits = LengthExtraBits[symbol - 257];
        }

        /// <summary>
        /// Valid for lengths 3..258. BinarySearch either finds an exact base or returns the
        /// complement of the insertion point, and stepping back one gives the largest base not
        /// above the length. Length 20 lands between 19 and 23, so it becomes symbol 269 with extra
        /// value 1 in 2 bits.
        /// </summary>
        internal static void EncodeLength(int length, out int symbol, out int extraValue, out int extraBits)
        {
            int index = Array.BinarySearch<int>(LengthBase, length);
            if (index < 0)
            {
                index = ~index - 1;
            }
            symbol = index + 257;
            extraValue = length - LengthBase[index];
            extraBits = LengthExtraBits[index];
        }

        /// <summary>
        /// Same search over distance bases, for distances 1 and up. Distance 100 falls under base
        /// 97 at index 13, so it becomes symbol 13 with extra value 3 in 5 bits.
        /// </summary>
        internal static void EncodeDistance(int distance, out int symbol, out int extraValue, out int extraBits)
        {
            int index = Array.BinarySearch<int>(DistanceBase, distance);
            if (index < 0)
            {
                index = ~index - 1;
            }
            symbol = index;
            extraValue = distance - DistanceBase[index];
            extraBits = DistanceExtraBits[index];
        }

        internal static int[] ComputeCodeLengths(int[] frequencies, int maxLength)
        {
            return LengthLimitedCodes.Build(frequencies, maxLength);
        }

        /// <summary>
        /// Uses 15 as the default limit on code length.
        /// </summary>
        internal static int[] ComputeCodeLengths(int[] frequencies)
        {
            return LengthLimitedCodes.Build(frequencies, 15);
        }

        /// <summary>
        /// Extra bits that follow the repeat symbols: 16 repeats the previous length 3-6 times, 17
        /// writes 3-10 zeros and 18 writes 11-138 zeros.
        /// </summary>
        internal static int GetCodeLengthExtraBits(int symbol)
        {
            switch (symbol)
            {
                case 16:
                    return 2;
                case 17:
                    return 3;
                case 18:
                    return 7;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Output is a flat list in which each 16, 17 or 18 is followed by its extra value in the
        /// next slot. A reader must step over that value, because it may itself be 16-18.
        /// </summary>
        internal static int[] EncodeCodeLengths(int[] lengths, int offset, int count)
        {
            IntList result = new IntList();
            int index = 0;
            while (index < count)
            {
                if (lengths[offset + index] == 0)
                {
                    // A zero run is capped at 138, the most that symbol 18 can carry.
                    int run = 0;
                    do
                    {
                        run++;
                    }
                    while (index + run < count && run < 138 && lengths[offset + index + run] == 0);

                    // Runs of one or two zeros are cheaper written literally.
                    if (run < 3)
                    {
                        if (run >= 1)
                        {
                            result.Add(0);
                        }
                        if (run >= 2)
                        {
                            result.Add(0);
                        }
                    }
                    else if (run < 11)
                    {
                        result.Add(17);
                        result.Add(run - 3);
                    }
                    else
                    {
                        result.Add(18);
                        result.Add(run - 11);
                    }
                    index += run;
                    continue;
                }

                // A nonzero length is always written once, then up to 6 following copies may be
                // folded into symbol 16.
                int length = lengths[offset + index++];
                result.Add(length);
                int repeat = 0;
                while (index + repeat < count && repeat < 6 && lengths[offset + index + repeat] == length)
                {
                    repeat++;
                }
                // With fewer than 3 copies nothing is consumed, so the copies are handled as
                // literals in later passes. For example 7,7,7 becomes three literal 7s, while
                // 5,5,5,5,5 becomes 5, 16, 1.
                if (repeat >= 3)
                {
                    result.Add(16);
                    result.Add(repeat - 3);
                    index += repeat;
                }
            }
            return result.ToArray();
        }

        private sealed class LengthLimitedCodes
        {
            /// <summary>
            /// Returns one length per input symbol, never longer than maxLength, with 0 for zero
            /// frequencies. A single used symbol gets length 1.
            /// </summary>
            internal static int[] Build(int[] frequencies, int maxLength)
            {
                int[] order = new int[frequencies.Length];
                int[] sorted = new int[frequencies.Length];
                for (int i = 0; i < order.Length; i++)
                {
                    order[i] = i;
                }
                Array.Copy(frequencies, sorted, frequencies.Length);
                // Sorts frequencies in ascending order and carries the original indices along, so
                // the lengths can be mapped back afterwards.
                Array.Sort<int, int>(sorted, order);

                int first = 0;
                while (first < sorted.Length && sorted[first] == 0)
                {
                    first++;
                }

                int[] used = new int[sorted.Length - first];
                Array.Copy(sorted, first, used, 0, used.Length);

                int[] usedLengths;
                if (used.Length == 0)
                {
                    usedLengths = new int[0];
                }
                else if (used.Length == 1)
                {
                    usedLengths = new[] { 1 };
                }
                else
                {
                    usedLengths = PackageMerge(used, maxLength);
                }

                int[] lengths = new int[frequencies.Length];
                for (int i = 0; i < usedLengths.Length; i++)
                {
                    // Lengths come back in sorted-weight order; order[i + first] gives each one's
                    // original symbol.
                    lengths[order[i + first]] = usedLengths[i];
                }
                return lengths;
            }

            /// <summary>
            /// Package-merge over ascending weights. Level 0 holds the weights alone. Each higher
            /// level merges the original weights with pair sums of the level below. For weights
            /// {1,1,2,4} with limit 3 the result is {3,3,2,1}.
            /// </summary>
            private static int[] PackageMerge(int[] weights, int maxLength)
            {
                int symbolCount = weights.Length;
                int[][] levels = new int[maxLength][];
                levels[0] = weights;

                // An odd trailing item has no partner and forms no package.
                int[] packages = new int[weights.Length / 2];
                for (int i = 0; i < packages.Length; i++)
                {
                    packages[i] = weights[i * 2] + weights[i * 2 + 1];
                }

                for (int level = 1; level < maxLength; level++)
                {
                    int[] merged = Merge(packages, weights);
                    levels[level] = merged;
                    packages = new int[merged.Length / 2];
                    for (int i = 0; i < packages.Length; i++)
                    {
                        packages[i] = merged[i * 2] + merged[i * 2 + 1];
                    }
                }

                int[] lengths = new int[symbolCount];
                // A code for n symbols takes the 2(n-1) cheapest items at the top level.
                int take = symbolCount - 1;
                for (int level = maxLength - 1; level >= 0; level--)
                {
                    int[] items = levels[level];
                    int packageCount = 0;
                    int symbol = 0;
                    // Items are matched against the weights in ascending order. An item equal to
                    // the next weight counts as one more bit for that symbol; otherwise it is a
                    // package. The packages taken here name the first 2*packageCount items of the
                    // level below, which is why take is reset.
                    for (int i = 0; i < take * 2; i++)
                    {
                        if (symbol < weights.Length && weights[symbol] == items[i])
                        {
                            lengths[symbol]++;
                            symbol++;
                        }
                        else
                        {
                            packageCount++;
                        }
                    }
                    take = packageCount;
                }
                return lengths;
            }

            /// <summary>
            /// Merges two ascending arrays into one ascending array.
            /// </summary>
            private static int[] Merge(int[] packages, int[] weights)
            {
                int[] merged = new int[packages.Length + weights.Length];
                int packageIndex = 0;
                int weightIndex = 0;
                int index = 0;

                while (packageIndex < packages.Length && weightIndex < weights.Length)
                {
                    // Strict comparison sends ties to the original weights first.
                    if (packages[packageIndex] < weights[weightIndex])
                    {
                        merged[index++] = packages[packageIndex++];
                    }
                    else
                    {
                        merged[index++] = weights[weightIndex++];
                    }
                }
                while (packageIndex < packages.Length)
                {
                    merged[index++] = packages[packageIndex++];
                }
                while (weightIndex < weights.Length)
                {
                    merged[index++] = weights[weightIndex++];
                }
                return merged;
            }
        }

        /// <summary>
        /// Pairs a code with its symbol so BuildNode can keep the symbol while it partitions codes.
        /// </summary>
        private struct CodeEntry
        {
            internal HuffmanCode Code;
            internal ushort Symbol;
        }
    }
}
