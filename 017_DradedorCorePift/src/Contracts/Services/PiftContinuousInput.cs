/*
 * Holds continuous single-voltage inputs in its own copy of the given list, so later changes to
 * the caller's list are not seen here.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Dradedor.Core.Pift.Contracts.Services
{
    public class PiftContinuousInput
    {
        public PiftContinuousInput(IList<PiftContinuousSingleVoltageInput> measurementSetupSet)
        {
            MeasurementSetupSet = new List<PiftContinuousSingleVoltageInput>(measurementSetupSet);
        }
        public IList<PiftContinuousSingleVoltageInput> MeasurementSetupSet { get; }
    }
}
