/*
 * Runs a whole lightweight PIFT job in one call: the processor is rebooted with the telemetry and
 * fitting module, prepared for the given implant, and then used for three passes. Setups with a
 * load stimulation burst are measured first, then those without, and finally any of the latter
 * that saturated are measured again at the implant's widest signal range. Results come back with
 * the elapsed time, and the processor is rebooted into the standard application whether the job
 * succeeds, fails or is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Core.Hardware.Contracts.Implants;
using Dradedor.Core.Hardware.Contracts.Measurements;
using Dradedor.Core.Hardware.HardwareAccess;
using Dradedor.Core.Hardware.Processors.TelemetryFittingModule;
using Dradedor.Core.Pift;
using Dradedor.Core.Pift.Contracts;
using Dradedor.Core.Utility.Logging;
// ReSharper disable InconsistentlySynchronizedField
// ReSharper disable NotAccessedField.Local

namespace Dradedor.Core.Hardware.Measurements
{
    internal class PiftLightweightMeasurementService : IPiftLightweightMeasurementService
    {
        private static readonly ILogger log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        private readonly IHardwareAccessInternalController hardwareAccessInternalController;
        /// <summary>
        /// Passed unchanged to PrepareForPiftMeasurement as the keep-alive and connection-loss
        /// values.
        /// </summary>
        private const int keepAliveTimeout = 15;
        private const int connectionLossTimeout = 0;

        public PiftLightweightMeasurementService(IHardwareAccessInternalController hardwareAccessInternalController)
        {
            this.hardwareAccessInternalController = hardwareAccessInternalController;
        }

        public PiftLightweightResult Measure(IHardwarePort hardwarePort, IImplantDevice implant,
            PiftLightweightJob piftLightweightJob, CancellationToken cancellationToken)
        {
            try
            {
                // Timing covers the first reboot and all measurement passes but not the closing
                // reboot in finally.
                var stopWatch = new Stopwatch();
                stopWatch.Start();

                this.hardwareAccessInternalController
                    .RebootProcessorWithTelemetryAndFittingModule(hardwarePort);

                this.hardwareAccessInternalController.ExecuteViaTelemetryAndFittingModule(hardwarePort, tfm =>
            {
                // implant.Id must have a value; .Value throws InvalidOperationException when the
                // implant has no Id.
                tfm.PrepareForPiftMeasurement(keepAliveTimeout, connectionLossTimeout, DataProtocol.Pift,
                    piftLightweightJob.PiftMeasurementSettings, implant.Id.Value, implant.Type, cancellationToken);
            });

                // Each pass is its own ExecuteViaTelemetryAndFittingModule call; whether
                // SelectLoadStimulationBurst is set decides which module method measures a setup,
                // and burst results stay separate in the result.
                var slsbMeasurementSetups = piftLightweightJob.Measurements.Where(x => x.SelectLoadStimulationBurst != null).ToList();
                log.Debug($"Performing measurements with SLSB defined. Count: {slsbMeasurementSetups.Count}");
                var slsbMeasures = this.hardwareAccessInternalController.ExecuteViaTelemetryAndFittingModule(
                    hardwarePort, tfm => tfm.MeasureLoadStimulationBurst(
                        slsbMeasurementSetups,
                        implant,
                        piftLightweightJob.PiftMeasurementSettings.PiftSettings,
                        piftLightweightJob.PiftMeasurementSettings.TelemetryModeSettings,
                        readStaticDataWord: true,
                        cancellationToken: cancellationToken));

                var measurementSetups = piftLightweightJob.Measurements.Where(x => x.SelectLoadStimulationBurst == null).ToList();

                log.Debug($"Performing measurements with SLSB not defined, default value 0. Count: {measurementSetups.Count}");

                var measures = this.hardwareAccessInternalController.ExecuteViaTelemetryAndFittingModule(
                    hardwarePort, tfm => tfm.MeasureVoltagesRaw(
                        measurementSetups,
                        implant,
                        piftLightweightJob.PiftMeasurementSettings.PiftSettings,
                        readStaticDataWord: true,
                        cancellationToken: cancellationToken));

                var remeasureSetups = new List<PiftSingleVoltageSetup>();
                foreach (var measure in measures)
                {
                    // A reading is repeated only when it was not already taken at the widest range
                    // and it exceeds the off-diagonal saturation level. For a Cora4, a saturated
                    // reading at Square0400Mv is remeasured at Square2000Mv; for other types the
                    // widest range is Square0400Mv, so readings taken there are never repeated.
                    if (measure.Measurement.SignalRange != implant.MaximumTelemetrySignalRange &&
                        measure.CheckForSaturation(implant.GetOffDiagonalSaturationLevel()))
                    {
                        remeasureSetups.Add(PiftSingleVoltageSetup.FromSignalRange(measure.Measurement,
                            implant.MaximumTelemetrySignalRange));
                    }
                }

                var remeasures = this.hardwareAccessInternalController.ExecuteViaTelemetryAndFittingModule(
                    hardwarePort, tfm => tfm.MeasureVoltagesRaw(
                        remeasureSetups,
                        implant,
                        piftLightweightJob.PiftMeasurementSettings.PiftSettings,
                        readStaticDataWord: true,
                        cancellationToken: cancellationToken));

                // Original readings come first and remeasurements after, so a saturated value
                // stays in the result alongside its repeat.
                var mergedMeasures = new List<PiftValue>();
                mergedMeasures.AddRange(measures);
                mergedMeasures.AddRange(remeasures);

                stopWatch.Stop();

                return new PiftLightweightResult(piftLightweightJob.PiftMeasurementSettings, mergedMeasures.ToArray(), slsbMeasures, stopWatch.Elapsed, implant.Type, implant.ProductSerialNumber);
            }
            catch (Exception e)
            {
                // Logged and rethrown with its stack intact; finally still runs afterwards.
                log.Error(e);
                throw;
            }
            finally
            {
                // Always reboot and return to 'Standard Application' mode.
                this.hardwareAccessInternalController.RebootProcessorWithStandardApplication(hardwarePort);
            }
        }
    }
}
