/*
 * Immutable result for one channel: impedance value, its status and a compliance limit, stored as
 * given.
 */
using Dradedor.Core.CommonTypes;

namespace Dradedor.Core.Fitting.Contracts.FittingMaps
{
  public class IftMeasurementResult
  {
    /// <summary>
    /// Performs no checks; the status is not derived from the value.
    /// </summary>
    public IftMeasurementResult(double impedanceValue, ChannelImpedanceStatus impedanceStatus, double complianceLimit)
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
