/*
 * Tests whether a frequency band distribution is one of the six Otoplan values, using a static set
 * built once when the class initializes.
 */
using System.Collections.Generic;

namespace Dradedor.Core.CommonTypes
{
    public static class FrequencyBandDistributionTypeExtensions
    {
        public static bool IsOtoplanDistribution(this FrequencyBandDistributionType type)
        {
            return otoplanTypes.Contains(type);
        }

        /// <summary>
        /// Holds the base and UserDefined Otoplan variants; any other value, including Unknown and
        /// GreenwoodFunction, makes IsOtoplanDistribution return false.
        /// </summary>
        private static readonly HashSet<FrequencyBandDistributionType> otoplanTypes = new HashSet<FrequencyBandDistributionType>
        {
            FrequencyBandDistributionType.OtoplanAverage,
            FrequencyBandDistributionType.OtoplanAverageUserDefined,
            FrequencyBandDistributionType.OtoplanOrganOfCorti,
            FrequencyBandDistributionType.OtoplanOrganOfCortiUserDefined,
            FrequencyBandDistributionType.OtoplanSpiralGanglion,
            FrequencyBandDistributionType.OtoplanSpiralGanglionUserDefined,
        };
    }
}
