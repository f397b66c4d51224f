/*
 * Holds one system input expander value, a minimum input power estimate. The constructor adds
 * nothing beyond the property initializer.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class DspSystemInputExpanderMetadata
    {
        #region Properties

        public double InputPowerEstimationMinPow_dBSPL { get; set; } = 28.400093567170046;

        #endregion Properties

        #region Constructors

        public DspSystemInputExpanderMetadata()
        {
        }

        #endregion Constructors
    }
}
