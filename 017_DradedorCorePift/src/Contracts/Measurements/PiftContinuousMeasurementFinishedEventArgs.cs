using System.Collections.Generic;

namespace Dradedor.Core.Pift.Contracts.Measurements
{
    /// <summary>
    /// Describes the resulting values of a continuous measurement.
    /// </summary>
    public class PiftContinuousMeasurementFinishedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PiftContinuousMeasurementFinishedEventArgs"/> class.
        /// </summary>
        /// <param name="measurements">The measurements.</param>
        public PiftContinuousMeasurementFinishedEventArgs(IList<PiftContinuousChannelMeasurement> measurements)
        {
            // The list is stored as given, with no copy and no null check.
            this.Measurements = measurements;
        }

        /// <summary>
        /// Gets the measurements.
        /// </summary>
        public IList<PiftContinuousChannelMeasurement> Measurements { get; }
    }
}
