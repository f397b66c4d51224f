namespace Welsarex.Core.Math
{
    /// <summary>An enumeration denoting a choice of norm.</summary>
    public enum Norm
    {
        /// <summary>Maximum (infinity) norm</summary>
        Maximum,

        /// <summary>One norm</summary>
        One,

        /// <summary>Euclidean (2) norm</summary>
        Euclidean
    }
}
