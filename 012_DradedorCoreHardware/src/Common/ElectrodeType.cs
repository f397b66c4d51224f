/*
 * Byte-backed electrode type codes: None is zero and the sixteen electrode variants take 1 to 16
 * without gaps, so a byte above 16 names no member.
 */
namespace Dradedor.Core.Hardware.Common
{
    public enum ElectrodeType : byte
    {
        None = 0,
        ABI = 1,
        Split8 = 2,
        Split12 = 3,
        Compressed8 = 4,
        Compressed12 = 5,
        Medium = 6,
        Standard8 = 7,
        Standard12 = 8,
        Form19 = 9,
        Form24 = 10,
        Flex20 = 11,
        Flex24 = 12,
        Flex26 = 13,
        Flex28 = 14,
        FlexSoft = 15,
        Flex34 = 16
    }
}
