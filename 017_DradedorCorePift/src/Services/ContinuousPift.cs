// disable "object reference not set" warning
#pragma warning disable CS8602

using Dradedor.Core.Pift.Contracts.Callbacks;
using Dradedor.Core.Pift.Contracts.Measurements;
using Dradedor.Core.Pift.Contracts.Services;
using Dradedor.Core.Pift.Measurements;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Dradedor.Core.Pift.Services
{
    /// <summary>
    /// Runs the continuous measurement workflow on a background task: Initialize stores the inputs,
    /// Start launches Execute, SetMeasurementSetupSet queues work for its loop, and Stop ends the
    /// loop; results and completion are passed on through the two events.
    /// </summary>
    internal class ContinuousPift : IContinuousPift
    {
        public event EventHandler<PiftContinuousMeasurementFinishedEventArgs>? MeasurementResultsReady;

        public event EventHandler<PiftContinuousWorkflowFinishedEventArgs>? Finished;

        public string? DetectedSerialNumber { get; private set; }

        /// <summary>
        /// Must run before Start, since Execute reads these fields; a null calibration makes
        /// Execute read it from the implant instead.
        /// </summary>
        public void Initialize(
            string storedSerialNumberParameter,
            IList<PiftContinuousSingleVoltageInput> completeVoltageInputListParameter,
            ImplantCalibrationData? implantCalibrationData)
        {
            storedSerialNumber = storedSerialNumberParameter;
            calibrationData = implantCalibrationData;
            completeVoltageInputList = completeVoltageInputListParameter;
        }

        public void Start(IPiftCallback callback, IPiftContinuousCallback piftContinuousCallback, IImplant implant, IReadImplantInfoCallback readImplantInfoCallback)
        {
            // A new token source is made on each call; the token only keeps the task from starting
            // if it is already cancelled, and the loop itself stops on the abort flag.
            measurementTaskCancellationTokenSource = new CancellationTokenSource();
            Task.Factory.StartNew(() => Execute(callback, piftContinuousCallback, implant, readImplantInfoCallback), measurementTaskCancellationTokenSource.Token);
        }

        public void Stop()
        {
            // Start must have run first, or the token source is still null and this throws.
            measurementTaskCancellationTokenSource.Cancel();

            abort = true;
        }

        public void SetMeasurementSetupSet(PiftContinuousInput piftContinuousInput)
        {
            lock (piftContinuousInputLock)
            {
                // Replaces any set the loop has not yet taken, so only the latest set is measured;
                // while a measurement runs under the lock, this call waits for it to return.
                singleVoltageInputs = piftContinuousInput.MeasurementSetupSet;
            }
        }

        #region Private methods

        private void Execute(IPiftCallback callback, IPiftContinuousCallback piftContinuousCallback, IImplant implant, IReadImplantInfoCallback readImplantInfoCallback)
        {
            try
            {
                // The coil check and calibration lookup run before any measurement service exists;
                // a failure here is reported through Finished and the method returns.
                Type coilType = callback.CheckCoilType();
                Trace.WriteLine("Coil type checked successfully, type: " + coilType.FullName);

                if (calibrationData == null)
                {
                    calibrationData = readImplantInfoCallback.GetImplantTypeInfo().CalibrationData;
                }
            }
            catch (Exception e)
            {
                OnFinished(e);
                return;
            }

            // The service gets the implant's external channel assignment and the calibration
            // resolved above; the using block disposes it after the handler is detached.
            using (var piftMeasurementService = new ContinuousMeasurement(piftContinuousCallback, implant.GetExternalChannelAssignment(), calibrationData))
            {
                piftMeasurementService.ContinuousResultsReady += PiftMeasurementService_ContinuousResultsReady;

                try
                {
                    // Type info is read again here even if it was read above for the calibration,
                    // and the serial check must pass before any setups are handed to the service.
                    PiftImplantTypeInfo detectedTypeInfo = readImplantInfoCallback.GetImplantTypeInfo();
                    DetectedSerialNumber = detectedTypeInfo.PhysicalSerialNumber;
                    Trace.WriteLine("The physical implant serial number " + detectedTypeInfo.PhysicalSerialNumber + " was read.");

                    CheckSerialNumber(detectedTypeInfo, implant);

                    // Each pass hands over pending work under the lock: the complete list first,
                    // so setups are initialized before any group is measured, then the latest set;
                    // both fields are cleared so each is processed once.
                    while (!abort)
                    {
                        lock (piftContinuousInputLock)
                        {
                            if (completeVoltageInputList != null)
                            {
                                piftMeasurementService.InititalizeCompleteSetupList(completeVoltageInputList);
                                completeVoltageInputList = null;
                            }

                            if (singleVoltageInputs != null)
                            {
                                piftMeasurementService.MeasureSetupGroups(singleVoltageInputs);
                                singleVoltageInputs = null;
                            }
                        }
                    }

                    // Reached only after Stop sets abort; a null exception marks a normal end.
                    OnFinished(null);
                }
                catch (Exception e)
                {
                    OnFinished(e);
                }

                piftMeasurementService.ContinuousResultsReady -= PiftMeasurementService_ContinuousResultsReady;
            }
        }

        private void PiftMeasurementService_ContinuousResultsReady(object? sender, PiftContinuousMeasurementFinishedEventArgs e)
        {
            OnMeasurementResultReady(e);
        }

        /// <summary>
        /// A null or empty physical serial throws NoSerialNumber; otherwise the stored product
        /// serial is converted to physical form and must equal the detected one, except that a
        /// detected "0" is accepted for any stored serial.
        /// </summary>
        private void CheckSerialNumber(PiftImplantTypeInfo detectedTypeInfo, IImplant implant)
        {
            if (string.IsNullOrEmpty(detectedTypeInfo.PhysicalSerialNumber))
            {
                Trace.WriteLine("The Serial number could not be read. (ContinuousPift)");
                throw new PiftException("The Serial number could not be read.  (ContinuousPift)", PiftEventType.NoSerialNumber);
            }

            string serialNumberToCheck = implant.ConvertSerialNumberFromProductToPhysical(storedSerialNumber);
            if (detectedTypeInfo.PhysicalSerialNumber != serialNumberToCheck && detectedTypeInfo.PhysicalSerialNumber != "0")
            {
                throw new PiftException("The detected serial number does not match the expected serial number.", PiftEventType.InvalidSerialNumber);
            }
        }

        private void OnMeasurementResultReady(PiftContinuousMeasurementFinishedEventArgs args)
        {
            MeasurementResultsReady?.Invoke(this, args);
        }

        private void OnFinished(Exception? exception)
        {
            Finished?.Invoke(this, new PiftContinuousWorkflowFinishedEventArgs(exception));
        }
        #endregion

        #region Private fields

        private string? storedSerialNumber;
        private ImplantCalibrationData? calibrationData;
        private IList<PiftContinuousSingleVoltageInput>? completeVoltageInputList;
        private CancellationTokenSource? measurementTaskCancellationTokenSource;
        private bool abort = false;
        private IList<PiftContinuousSingleVoltageInput>? singleVoltageInputs;
        private readonly object piftContinuousInputLock = new();

        #endregion
    }
}
