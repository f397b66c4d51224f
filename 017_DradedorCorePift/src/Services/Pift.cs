/*
 * Runs the PIFT workflow against one implant. It checks the coil and matches the implant's serial
 * number against the expected implants. It measures the implant voltage, then measures and
 * evaluates integrity through one shared MeasurementPipe. The full run goes on to the potential
 * matrix, short circuits, channel impedances, compliance data and, if requested, polarization
 * resistance, with each result feeding the next. The reduced run stops after integrity. Progress
 * events come before each stage, and the token is checked between stages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Pift.Contracts;
using Dradedor.Core.Pift.Contracts.Callbacks;
using Dradedor.Core.Pift.Contracts.Impedances;
using Dradedor.Core.Pift.Contracts.Measurements;
using Dradedor.Core.Pift.Contracts.ShortCircuitDetection;
using Dradedor.Core.Pift.Contracts.Services;
using Dradedor.Core.Pift.Measurements;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Pift.Services
{
    /// <summary>
    /// Performs the PIFT.
    /// </summary>
    internal class Pift : IPift
    {
        /// <summary>
        /// Raised synchronously before each stage, so handlers run inside Execute or
        /// ExecuteReduced, and a handler that throws ends the run.
        /// </summary>
        public event EventHandler<PiftEventArgs> UpdateProgress;

        /// <summary>
        /// Performs the PIFT.
        /// </summary>
        /// <param name="callback">The callback interface of the class.</param>
        /// <param name="piftMeasurementCallback">Callback for the PIFT measurement pipe.</param>
        /// <param name="implant">The implant object.</param>
        /// <param name="readImplantInfoCallback">The readImplantInfoCallback.</param>
        /// <param name="implantVoltageMeasurementCallback">The implantVoltageMeasurementCallback.</param>
        /// <param name="expectedImplants">The expected implants.</param>
        /// <param name="doPolarizationResistanceMeasurement">True if the polarization resistance shall be measured.</param>
        /// <param name="cancellationToken">The cancellationToken.</param>
        /// <returns>Returns the output data.</returns>
        /// <exception cref="PiftException">Exception in PIFT.</exception>
        public PiftOutput Execute(
            IPiftCallback callback,
            IPiftMeasurementPipeCallback piftMeasurementCallback,
            IImplant implant,
            IReadImplantInfoCallback readImplantInfoCallback,
            IImplantVoltageMeasurementCallback implantVoltageMeasurementCallback,
            IEnumerable<ImplantInfo> expectedImplants,
            bool doPolarizationResistanceMeasurement,
            CancellationToken cancellationToken)
        {
            Trace.WriteLine("PIFT has started.");

            // Every measurement below shares this pipe; leaving the using block stops its
            // measurement session, whether the run returns, throws or is cancelled.
            using (var measurementPipe = new MeasurementPipe(piftMeasurementCallback, cancellationToken))
            {
                // Cancellation is only observed at these checks; the OperationCanceledException
                // leaves the using block and so stops the pipe.
                cancellationToken.ThrowIfCancellationRequested();

                // The returned coil type is used only for the trace line.
                var type = callback.CheckCoilType();
                Trace.WriteLine("Coil type checked successfully, type: " + type.FullName);

                cancellationToken.ThrowIfCancellationRequested();

                // Read implant info
                OnUpdateProgress(new PiftEventArgs(PiftEventType.Progress, PiftWorkflowProgress.GettingSerialNumber));

                var typeInfo = readImplantInfoCallback.GetImplantTypeInfo();
                Trace.WriteLine("The following physical serial number was read: " + typeInfo.PhysicalSerialNumber);

                // The returned ImplantInfo is the matching entry from expectedImplants, so every
                // later measurement uses the implant type from that list rather than a type
                // reported by the implant.
                var detectedImplantType = ValidateSerialNumber(typeInfo, expectedImplants);
                Trace.WriteLine("Implant passed the implant info check, serial was read and correct.");

                cancellationToken.ThrowIfCancellationRequested();

                // Measure the implant voltage
                OnUpdateProgress(new PiftEventArgs(PiftEventType.Progress, PiftWorkflowProgress.MeasuringImplantVoltage));

                var piftImplantVoltageInfo = implantVoltageMeasurementCallback.MeasureImplantVoltage();
                // Only when the implant supplies calibration data is the voltage info rebuilt with
                // it; otherwise the raw values go on to the compliance step and the output.
                if (typeInfo.CalibrationData != null)
                {
                    piftImplantVoltageInfo = new PiftImplantVoltageInfo(piftImplantVoltageInfo, typeInfo.CalibrationData);
                }

                Trace.WriteLine("Implant voltage was measured. (Pift.Execute)");

                cancellationToken.ThrowIfCancellationRequested();

                // Measure the integrity
                OnUpdateProgress(new PiftEventArgs(PiftEventType.Progress, PiftWorkflowProgress.MeasuringIntegrity));

                Trace.WriteLine("PIFT measurement pipe started.");

                // Integrity must come before the matrix, because MatrixMeasurement.Evaluate takes
                // it and ChannelImpedances uses its ULinLimit and IntegrityState.
                var integrityMeasurement = new IntegrityMeasurement(measurementPipe, typeInfo.CalibrationData, detectedImplantType);
                integrityMeasurement.Measure();
                Trace.WriteLine("Integrity of the implant was measured.");

                cancellationToken.ThrowIfCancellationRequested();

                integrityMeasurement.Evaluate();
                Trace.WriteLine("Integrity of the implant was evaluated.");

                // Measure the potential matrix
                OnUpdateProgress(new PiftEventArgs(PiftEventType.Progress, PiftWorkflowProgress.MeasuringMatrix));

                var matrixMeasurement = new MatrixMeasurement(measurementPipe, typeInfo.CalibrationData, detectedImplantType);
                // Limits such as saturation, short-circuit, ground-path and maximum supply voltage
                // come from the implant object, while calibration comes from the type info read
                // from the implant.
                matrixMeasurement.Measure(implant.GetOffDiagonalSaturationLevel());
                Trace.WriteLine("Voltage matrix of the implant was measured.");

                cancellationToken.ThrowIfCancellationRequested();

                matrixMeasurement.Evaluate(integrityMeasurement);
                Trace.WriteLine("Voltage matrix of the implant was evaluated.");

                // Evaluate the short and ground pathes
                OnUpdateProgress(new PiftEventArgs(PiftEventType.Progress, PiftWorkflowProgress.CheckingIntegrity));

                // Short circuits are derived from the evaluated voltage matrix before the
                // impedances, which take them as input.
                var shortCircuits = new ShortCircuits(
                        matrixMeasurement.VoltageMatrix,
                        implant.GetShortCircuitLevel());
                var channelImpedances = new ChannelImpedances(
                    matrixMeasurement.VoltageMatrix,
                    typeInfo.CalibrationData,
                    integrityMeasurement.ULinLimit,
                    integrityMeasurement.IntegrityState,
                    implant.GetGroundPathLevel(),
                    shortCircuits);

                cancellationToken.ThrowIfCancellationRequested();

                // Evaluate the compliance voltage

                OnUpdateProgress(new PiftEventArgs(PiftEventType.Progress, PiftWorkflowProgress.CheckingCompliance));

                // Compliance needs the channel impedances; its supply voltage is the implant's
                // maximum supply voltage, passed through unchanged.
                var (noStimLoadVoltage,
                    connectedLoadVoltage,
                    supplyVoltage,
                    channelCurrents) = EvaluateComplianceData(
                    piftImplantVoltageInfo,
                    implant.GetMaximumSupplyVoltage(),
                    channelImpedances);

                Trace.WriteLine("The compliance line was evaluated.");

                cancellationToken.ThrowIfCancellationRequested();

                // Polarization resistance
                var polarizationResistanceMeasurement = Optional<PolarizationResistanceMeasurement>.Empty; 
                // Otherwise the Optional stays Empty, so the full run never passes null for
                // polarization resistance.
                if (doPolarizationResistanceMeasurement)
                {
                    OnUpdateProgress(new PiftEventArgs(PiftEventType.Progress, PiftWorkflowProgress.MeasuringPolarizationResistance));
                    // This measurement gets the pipe and the implant type but no calibration data.
                    polarizationResistanceMeasurement = new PolarizationResistanceMeasurement(measurementPipe, detectedImplantType);
                    polarizationResistanceMeasurement.Value.Measure();
                    Trace.WriteLine("Polarization resistance was measured successfully.");
                }

                Trace.WriteLine("PIFT measurement has been finished.");

                // The load voltages passed here are the offset-corrected values, while the two
                // offsets and the oscillator frequency are passed straight from the voltage info.
                return new PiftOutput(
                    detectedImplantType,
                    typeInfo.CalibrationData,
                    integrityMeasurement,
                    matrixMeasurement,
                    polarizationResistanceMeasurement,
                    connectedLoadVoltage,
                    piftImplantVoltageInfo.HighLoadVoltageOffset,
                    noStimLoadVoltage,
                    piftImplantVoltageInfo.LowLoadVoltageOffset,
                    supplyVoltage,
                    channelCurrents,
                    channelImpedances,
                    shortCircuits,
                    piftImplantVoltageInfo.ImplantOscillatorFrequency);
            }
        }

        /// <summary>
        /// Executes the reduced PIFT.
        /// </summary>
        /// <param name="callback">The callback interface of the class.</param>
        /// <param name="piftMeasurementCallback">Callback for the PIFT measurement pipe.</param>
        /// <param name="implant">The implant object.</param>
        /// <param name="readImplantInfoCallback">The readImplantInfoCallback.</param>
        /// <param name="implantVoltageMeasurementCallback">The implantVoltageMeasurementCallback.</param>
        /// <param name="expectedImplants">The expected implants.</param>
        /// <param name="cancellationToken">The cancellationToken.</param>
        /// <returns>Returns the output data.</returns>
        /// <exception cref="PiftException">Exception in PIFT.</exception>
        public PiftOutput ExecuteReduced(
            IPiftCallback callback,
            IPiftMeasurementPipeCallback piftMeasurementCallback,
            IImplant implant,
            IReadImplantInfoCallback readImplantInfoCallback,
            IImplantVoltageMeasurementCallback implantVoltageMeasurementCallback,
            IEnumerable<ImplantInfo> expectedImplants,
            CancellationToken cancellationToken)
        {
            Trace.WriteLine("PIFT has started.");

            // Repeats Execute's steps up to the integrity evaluation; the matrix, compliance and
            // polarization stages are not run.
            using (var measurementPipe = new MeasurementPipe(piftMeasurementCallback, cancellationToken))
            {
                cancellationToken.ThrowIfCancellationRequested();

                var type = callback.CheckCoilType();
                Trace.WriteLine("Coil type checked successfully, type: " + type.FullName);

                cancellationToken.ThrowIfCancellationRequested();

                // Read implant info
                OnUpdateProgress(
                    new PiftEventArgs(PiftEventType.Progress, PiftWorkflowProgress.GettingSerialNumber));

                var typeInfo = readImplantInfoCallback.GetImplantTypeInfo();
                Trace.WriteLine(
                    "The following physical serial number was read: " + typeInfo.PhysicalSerialNumber);

                var detectedImplantType = ValidateSerialNumber(typeInfo, expectedImplants);
                Trace.WriteLine("Implant passed the implant info check, serial was read and correct.");

                cancellationToken.ThrowIfCancellationRequested();

                // Measure the implant voltage
                OnUpdateProgress(
                    new PiftEventArgs(PiftEventType.Progress, PiftWorkflowProgress.MeasuringImplantVoltage));

                var piftImplantVoltageInfo = implantVoltageMeasurementCallback.MeasureImplantVoltage();
                if (typeInfo.CalibrationData != null)
                {
                    piftImplantVoltageInfo = new PiftImplantVoltageInfo(piftImplantVoltageInfo, typeInfo.CalibrationData);
                }

                Trace.WriteLine("Implant voltage was measured. (Pift.Execute)");

                cancellationToken.ThrowIfCancellationRequested();

                // Measure the integrity
                OnUpdateProgress(
                    new PiftEventArgs(PiftEventType.Progress, PiftWorkflowProgress.MeasuringIntegrity));

                Trace.WriteLine("PIFT measurement pipe started.");

                var integrityMeasurement = new IntegrityMeasurement(measurementPipe, typeInfo.CalibrationData, detectedImplantType);
                integrityMeasurement.Measure();
                Trace.WriteLine("Integrity of the implant was measured.");

                // Unlike Execute, there is no cancellation check between measuring and evaluating
                // integrity.
                integrityMeasurement.Evaluate();
                Trace.WriteLine("Integrity of the implant was evaluated.");

                cancellationToken.ThrowIfCancellationRequested();

                Trace.WriteLine("PIFT measurement has been finished.");

                // Results the reduced run does not compute are passed as null or 0.0, including
                // polarization resistance, so readers of the output must allow for them; the
                // offsets and oscillator frequency are still reported.
                return new PiftOutput(
                    detectedImplantType,
                    typeInfo.CalibrationData,
                    integrityMeasurement,
                    null,
                    null, 
                    0.0,
                    piftImplantVoltageInfo.HighLoadVoltageOffset,
                    0.0,
                    piftImplantVoltageInfo.LowLoadVoltageOffset,
                    0.0,
                    null, 
                    null,
                    null,
                    piftImplantVoltageInfo.ImplantOscillatorFrequency);
            }
        }

        /// <summary>
        /// With no subscribers nothing happens; the null-conditional call reads the delegate once.
        /// </summary>
        private void OnUpdateProgress(PiftEventArgs args)
        {
            UpdateProgress?.Invoke(this, args);
        }

        /// <summary>
        /// Check for the correct serial number of the implant
        /// (is there an implant with serial number; is it the expected one).
        /// </summary>
        /// <param name="detectedTypeInfo">The info read from the implant.</param>
        /// <param name="expectedImplants">The list of expected implants (itself a tuple (type, serial number)).</param>
        /// <returns>Implant type and serial number.</returns>
        private ImplantInfo ValidateSerialNumber(PiftImplantTypeInfo detectedTypeInfo, IEnumerable<ImplantInfo> expectedImplants)
        {
            // A missing info object raises InvalidOperationException, while a null or empty serial
            // number and an unmatched one raise PiftException with different event types.
            if (detectedTypeInfo == null) throw new InvalidOperationException("The implant info contains no valid data.");

            if (string.IsNullOrEmpty(detectedTypeInfo.PhysicalSerialNumber))
            {
                throw new PiftException("The serial number was not read.", PiftEventType.NoSerialNumber);
            }

            // Check serial number
            var expectedImplantType = expectedImplants.FirstOrDefault(x => x.PhysicalSerialNumber == detectedTypeInfo.PhysicalSerialNumber); 
            // Matching compares the serial number by ordinal string equality alone, and the first
            // match wins if the list holds duplicates; the implant's reported type plays no part.
            if (expectedImplantType == null)
            {
                throw new PiftException("The detected serial number does not match the expected serial number.", PiftEventType.InvalidSerialNumber);             
            }

            return expectedImplantType;
        }

        /// <summary>
        /// Evaluates the compliance voltage.
        /// </summary>
        /// <param name="piftImplantVoltageInfo">The PIFT implant voltage info.</param>
        /// <param name="maximumSupplyVoltage">The maximum supply voltage.</param>
        /// <param name="channelImpedances">The channel impedances.</param>
        /// <returns>The load voltages, the supply voltage and the channel currents.</returns>
        private (double noStimLoadVoltage, double connectedLoadVoltage, double supplyVoltage, double?[] channelCurrents)
            EvaluateComplianceData(PiftImplantVoltageInfo piftImplantVoltageInfo, double maximumSupplyVoltage, ChannelImpedances channelImpedances)
        {
            // Each load voltage has its own offset removed: for example, HighLoadVoltage 9.0 and
            // HighLoadVoltageOffset 0.5 give a connected load voltage of 8.5.
            var connectedLoadVoltage = piftImplantVoltageInfo.HighLoadVoltage - piftImplantVoltageInfo.HighLoadVoltageOffset;
            var noStimLoadVoltage = piftImplantVoltageInfo.LowLoadVoltage - piftImplantVoltageInfo.LowLoadVoltageOffset;

            // Holds one entry per channel index from 0 to 15: internal channels get null, and
            // every other channel gets the maximum supply voltage divided by its impedance, for
            // example 12 / 4000 = 0.003.
            var channelCurrents = new double?[16];
            for (var i = 0; i < channelCurrents.Length; i++)
            {
                channelCurrents[i] = !PiftChannelInfo.IsInternal(i) ? (double?)(maximumSupplyVoltage / channelImpedances.Impedances[i].Value.Impedance) : null;
            }

            // The maximum supply voltage is returned unchanged as the supply voltage.
            return (noStimLoadVoltage, connectedLoadVoltage, maximumSupplyVoltage, channelCurrents);
        }
    }
}
