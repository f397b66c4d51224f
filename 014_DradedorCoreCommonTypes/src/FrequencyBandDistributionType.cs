namespace Dradedor.Core.CommonTypes
{
    /// <summary>
    /// UserDefined variants follow their base types; the Otoplan members are listed separately in
    /// FrequencyBandDistributionTypeExtensions.
    /// </summary>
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
        OtoplanSpiralGanglionUserDefined
    }
}
