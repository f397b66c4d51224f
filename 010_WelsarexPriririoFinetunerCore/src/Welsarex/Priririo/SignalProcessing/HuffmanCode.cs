using System.Collections.Generic;

namespace Welsarex.Priririo.SignalProcessing
{
    /// <summary>A code word, most significant bit first, and its bit length (0: symbol unused).</summary>
    internal struct HuffmanCode
    {
        internal int Code;
        internal int Length;
    }

    /// <summary>Bit-by-bit decoding tree node: a leaf holds a symbol, an inner node its two branches.</summary>
    internal sealed class HuffmanNode
    {
        internal bool IsLeaf;
        internal ushort Symbol;
        internal HuffmanNode Zero;
        internal HuffmanNode One;
    }

    internal sealed class HuffmanTrees
    {
        internal HuffmanNode Literals;
        internal HuffmanNode Distances;
    }

    internal sealed class IntList : List<int>
    {
    }
}
