/*
 * Stores a new distribution type on the map and leaves every channel's band as it is. This filter
 * does not recompute the bands; ResetFrequencyBandDistribution, applied afterwards, recomputes
 * them for the stored type and turns a Blocks type into its ByChannel form.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts.FittingMaps;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters
{
    /// <summary>
    ///     Sets the frequency band distribution type.
    /// </summary>
    public class SetFrequencyBandDistributionType : FittingMapFilterBase
    {
        private readonly FrequencyBandDistributionType newFrequencyBandDistributionType;

        public SetFrequencyBandDistributionType(FrequencyBandDistributionType newFrequencyBandDistributionType)
        {
            this.newFrequencyBandDistributionType = newFrequencyBandDistributionType;
        }

        public override FittingMap Apply(FittingMap input)
        {
            Disassemble(input);

            frequencyBandDistributionType = newFrequencyBandDistributionType;

            return Assemble();
        }
    }
}
