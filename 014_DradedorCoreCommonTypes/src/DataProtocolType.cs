namespace Dradedor.Core.CommonTypes
{
    /// <summary>
    /// Dp40PlusPlus, Dp40PlusPlusExtended and Dp40PlusPlusModified are Dp40PlusPlus-compatible and allow the shorter minimum phase
    /// duration.
    /// </summary>
    public enum DataProtocolType
    {
        Dp40X,
        Dp40C,
        Dp40Plus,
        Dp40PlusPlus,
        Dp40PlusPlusExtended,
        Dp40PlusPlusModified,
        cc40,
        cc40Plus,
        dp40PlusPlus_PairedPulse,
        S04,
        S08,
        S12,
    }
}
