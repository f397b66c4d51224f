using Dradedor.Core.Pift.Contracts.Callbacks;
using Dradedor.Core.Pift.Contracts.Measurements;
using System;
using System.Collections.Generic;

namespace Dradedor.Core.Pift.Contracts.Services
{
    /// <summary>
    /// The continuous PIFT service performs more than one <see cref="IPift"/> service execution. It is appropriate for situations where multiple measurements are to processed at a certain frequency.
    /// </summary>
    public interface IContinuousPift
    {
        /// <summary>
        /// Initializes the PIFT service for a continuous measurement.
        /// </summary>
        /// <param name="storedSerialNumberParameter">The stored serial number parameter.</param>
        /// <param name="completeVoltageInputListParameter">The complete voltage input list parameter.</param>
        /// <param name="implantCalibrationData">The implant calibration data.</param>
        void Initialize(string storedSerialNumberParameter, IList<PiftContinuousSingleVoltageInput> completeVoltageInputListParameter, ImplantCalibrationData implantCalibrationData);

        /// <summary>
        /// Starts a measurement session.
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <param name="piftContinuousCallback">The PIFT continuous callback.</param>
        /// <param name="implant">The implant.</param>
        /// <param name="readImplantInfoCallback">The read implant information callback.</param>
        void Start(IPiftCallback callback, IPiftContinuousCallback piftContinuousCallback, IImplant implant, IReadImplantInfoCallback readImplantInfoCallback);

        /// <summary>
        /// Stops a measurement session.
        /// </summary>
        void Stop();

        /// <summary>
        /// Sets the measurement setup set.
        /// </summary>
        /// <param name="piftContinuousInput">The PIFT continuous input.</param>
        void SetMeasurementSetupSet(PiftContinuousInput piftContinuousInput);

        /// <summary>
        /// Occurs when the current <see cref="MeasurementPipe"/> execution has completed.
        /// </summary>
        event EventHandler<PiftContinuousMeasurementFinishedEventArgs> MeasurementResultsReady;

        /// <summary>
        /// Occurs when the PIFT service is shutting down.
        /// </summary>
        event EventHandler<PiftContinuousWorkflowFinishedEventArgs> Finished;
    }
}
