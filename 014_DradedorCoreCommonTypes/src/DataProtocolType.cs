namespace Dradedor.Core.CommonTypes
{
    /// <summary>
    /// The last three members are Dp40PlusPlus-compatible and allow the shorter minimum phase
    /// duration.
    /// </summary>
    public enum DataProtocolType
    {
        Dp40X,
        Dp40C,
        Dp40Plus,
        Dp40PlusPlus,
        Dp40PlusPlusExtended,
        Dp40PlusPlusModified
    }
}
