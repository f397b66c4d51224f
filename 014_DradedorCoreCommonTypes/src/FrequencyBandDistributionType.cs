/*
 * Ways to distribute frequency bands, numbered implicitly from zero in declaration order. Base
 * distributions come with UserDefined, ByChannel and Blocks variants, and the six Otoplan members
 * are the ones IsOtoplanDistribution recognizes.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum FrequencyBandDistributionType
    {
        Logarithmic,
        LinLog,
        Tonotopic,
        LinearIncreasing,
        LogarithmicFS,
        UserDefined,
        LogarithmicUserDefined,
        LinLogUserDefined,
        TonotopicUserDefined,
        LinearIncreasingUserDefined,
        LogarithmicFsUserDefined,
        OtoplanAverage,
        OtoplanAverageUserDefined,
        OtoplanOrganOfCorti,
        OtoplanOrganOfCortiUserDefined,
        OtoplanSpiralGanglion,  
        OtoplanSpiralGanglionUserDefined,
        LogarithmicByChannel,
        LogarithmicBlocks,
        LinLogByChannel,
        LinLogBlocks,
        TonotopicByChannel,
        TonotopicBlocks,
        LinearIncreasingByChannel,
        LinearIncreasingBlocks,
        LogarithmicFSByChannel,
        LogarithmicFSBlocks,
        /// <summary>
        /// Unknown is 27 by position, and GreenwoodFunction equals TonotopicByChannel, which is 21,
        /// so inserting a member above either one shifts it.
        /// </summary>
        Unknown,
        // The Greenwood function is the cochlea's tonotopic map.
        GreenwoodFunction = TonotopicByChannel,
    }
}
