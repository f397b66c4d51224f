/*
 * Groups the three Dp40PlusPlus protocol values and derives each protocol's minimum phase duration
 * in cycles from that grouping.
 */
namespace Dradedor.Core.CommonTypes
{
    public static class DataProtocolTypeExtensions
    {
        public static bool IsDp40PlusPlusCompatible(this DataProtocolType type)
        {
            return type == DataProtocolType.Dp40PlusPlus ||
                   type == DataProtocolType.Dp40PlusPlusExtended ||
                   type == DataProtocolType.Dp40PlusPlusModified;
        }

        public static int MinimumAllowedPhaseDurationCycles(this DataProtocolType type)
        {
            // Dp40PlusPlus-compatible types give 17; every other value, including
            // dp40PlusPlus_PairedPulse, gives 64.
            return type.IsDp40PlusPlusCompatible() ? 17 : 64;
        }
    }
}
