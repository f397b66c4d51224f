/*
 * Immutable result pairing an impedance value with its ChannelImpedanceStatus and a compliance
 * limit; all three are stored as given, with no range checks.
 */
using Dradedor.Legacy.Core.CommonTypes;

namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps
{
    public class IftMeasurementResult
    {
        public IftMeasurementResult(
            double impedanceValue, 
            ChannelImpedanceStatus impedanceStatus, 
            double complianceLimit)
        {
            ImpedanceValue = impedanceValue;
            ImpedanceStatus = impedanceStatus;
            ComplianceLimit = complianceLimit;
        }

        public double ImpedanceValue { get; }
        public ChannelImpedanceStatus ImpedanceStatus { get; }
        public double ComplianceLimit { get; }
    }
}
