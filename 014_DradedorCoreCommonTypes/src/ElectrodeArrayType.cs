namespace Dradedor.Core.CommonTypes
{
    /// <summary>
    /// Numbering starts at 1, so a default of zero matches no member.
    /// </summary>
    public enum ElectrodeArrayType
    {
        ABI = 1,
        Split8,
        Split12,
        Compressed8,
        Compressed12,
        Medium,
        Standard8,
        Standard12,
        Form19,
        Form24,
        Flex20,
        Flex24,
        Flex26,
        Flex28,
        FlexSoft,
        Flex34
    };
}
