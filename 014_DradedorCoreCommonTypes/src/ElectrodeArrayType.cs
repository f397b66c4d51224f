/*
 * Electrode array types numbered from 1 in declaration order; zero has no name.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum ElectrodeArrayType
    {
        /// <summary>
        /// Later values follow from position, so Flex22 is 24, and inserting a member renumbers
        /// every member below it.
        /// </summary>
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
        Flex34,
        Hifocus1J,
        Hifocus1H,
        Hifocus1Sj,
        Hifocus1Adv,
        Hifocus1,
        HifocusIdeal,
        Hifocus1Jr,
        Flex22,
        Contour,
        Hifocus1J2,
        Standard,
        Straight,
    };
}
