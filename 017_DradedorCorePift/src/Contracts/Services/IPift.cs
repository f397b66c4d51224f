using Dradedor.Core.Pift.Contracts.Callbacks;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Dradedor.Core.Pift.Contracts.Services
{
    /// <summary>
    /// The PIFT (Protocol Implant Function test) performs a functional test of an implant. Such tests are most commonly performed after an implantation.
    /// </summary>
    public interface IPift
    {
        /// <summary>
        /// Executes PIFT.
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <param name="piftMeasurementCallback">The PIFT measurement callback.</param>
        /// <param name="implant">The implant.</param>
        /// <param name="readImplantInfoCallback">The read implant information callback.</param>
        /// <param name="implantVoltageMeasurementCallback">The implant voltage measurement callback.</param>
        /// <param name="expectedImplants">The expected implants.</param>
        /// <param name="doPolarizationResistanceMeasurement">if set to <c>true</c> [do polarization resistance measurement].</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The output of this service.</returns>
        PiftOutput Execute(
            IPiftCallback callback,
            IPiftMeasurementPipeCallback piftMeasurementCallback,
            IImplant implant,
            IReadImplantInfoCallback readImplantInfoCallback,
            IImplantVoltageMeasurementCallback implantVoltageMeasurementCallback,
            IEnumerable<ImplantInfo> expectedImplants,
            bool doPolarizationResistanceMeasurement,
            CancellationToken cancellationToken);

        /// <summary>
        /// Executes the reduced version of PIFT.
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <param name="piftMeasurementCallback">The PIFT measurement callback.</param>
        /// <param name="implant">The implant.</param>
        /// <param name="readImplantInfoCallback">The read implant information callback.</param>
        /// <param name="implantVoltageMeasurementCallback">The implant voltage measurement callback.</param>
        /// <param name="expectedImplants">The expected implants.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The output of this service.</returns>
        PiftOutput ExecuteReduced(
            IPiftCallback callback,
            IPiftMeasurementPipeCallback piftMeasurementCallback,
            IImplant implant,
            IReadImplantInfoCallback readImplantInfoCallback,
            IImplantVoltageMeasurementCallback implantVoltageMeasurementCallback,
            IEnumerable<ImplantInfo> expectedImplants,
            CancellationToken cancellationToken);

        /// <summary>
        /// Occurs when the state of progress of a workflow changes.
        /// </summary>
        event EventHandler<PiftEventArgs> UpdateProgress;
    }
}
