/*
 * Classifies the 16 channel indices: 9, 11, 13 and 15 are internal, and every other int, including
 * out-of-range values such as -1 or 16, counts as external.
 */
namespace Dradedor.Core.Pift
{
    internal static class PiftChannelInfo
    {
        internal const int Count = 16;
        internal const int Index9 = 9;
        internal const int Index11 = 11;
        internal const int Index13 = 13;
        internal const int Index15 = 15;

        internal static bool IsInternal(int index)
        {
            return index == Index9 || index == Index11 || index == Index13 || index == Index15;
        }

        internal static bool IsExternal(int index)
        {
            return !IsInternal(index);
        }
    }
}
