/*
 * Drives a PIFT measurement session spread over several calls, keeping the hardware port, implant,
 * settings and a cancellation source in fields between them. Initialize supplies the implant and
 * settings, StartMeasurement reboots the processor into the telemetry and fitting module and
 * prepares it once, the measuring methods reuse that session, and StopMeasurement cancels,
 * disposes and reboots into the standard application. The started flag makes StartMeasurement do
 * nothing on repeat calls until StopMeasurement clears it. MeasureImplantVoltage builds four fixed
 * setups and packs their single voltages into one implant voltage record.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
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
using Dradedor.Core.Pift.Contracts.Callbacks;
using Dradedor.Core.Pift.Contracts.Services;
using PiftMeasurement = Dradedor.Core.Pift.PiftMeasurement;
using Dradedor.Core.Utility.Logging;

// ReSharper disable InconsistentlySynchronizedField
// ReSharper disable NotAccessedField.Local

namespace Dradedor.Core.Hardware.Measurements
{
    internal class PiftMeasurementService : IPiftMeasurementService, IPiftMeasurementPipeCallback
    {
        private static readonly ILogger log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        private readonly IHardwareAccessInternalController hardwareAccessInternalController;
        private const int keepAliveTimeout = 15;
        private const int connectionLossTimeout = 0;
        /// <summary>
        /// Created by StartMeasurement and disposed, but not cleared, by StopMeasurement; measuring
        /// after a stop needs a new StartMeasurement first.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        private IHardwarePort hardwarePort;
        private IImplantDevice implant;
        private PiftMeasurementSettings settings;
        /// <summary>
        /// True between a successful StartMeasurement and the next StopMeasurement; it is set only
        /// after preparation returns, so a failed start can be tried again.
        /// </summary>
        private bool started;
        /// <summary>
        /// Maps workflow progress steps to plain-language labels; shared by all instances.
        /// </summary>
        private static readonly Dictionary<PiftWorkflowProgress, string> strings = new Dictionary<PiftWorkflowProgress, string>
        {
            {PiftWorkflowProgress.CheckingCompliance, "Checking compliance"},
            {PiftWorkflowProgress.CheckingIntegrity, "Checking integrity"},
            {PiftWorkflowProgress.GettingSerialNumber, "Getting serial number"},
            {PiftWorkflowProgress.MeasuringImplantVoltage, "Measuring implant voltage"},
            {PiftWorkflowProgress.MeasuringMatrix, "Measuring matrix"},
            {PiftWorkflowProgress.MeasuringIntegrity, "Measuring integrity"},
            {PiftWorkflowProgress.MeasuringPolarizationResistance, "Measuring polarization resistance"}
        };

        public PiftMeasurementService(IHardwareAccessInternalController hardwareAccessInternalController)
        {
            this.hardwareAccessInternalController = hardwareAccessInternalController;
        }

        /// <summary>
        /// Only stores references; nothing is checked here, and the measuring methods test implant
        /// and settings for null later.
        /// </summary>
        public void Initialize(IHardwarePort hardwarePort, IImplantDevice implant, PiftMeasurementSettings settings)
        {
            this.hardwarePort = hardwarePort;
            this.implant = implant;
            this.settings = settings;
        }

        public void StartMeasurement()
        {
            // A repeat call while started does nothing, so the processor is not rebooted in the
            // middle of a session.
            if (!started)
            {
                this.cancellationTokenSource = new CancellationTokenSource();
                log.Debug("Initiating a reboot of the processor to start with telemetry and fitting module loaded.");
                this.hardwareAccessInternalController
                    .RebootProcessorWithTelemetryAndFittingModule(hardwarePort);
                log.Debug("Processor should be here again, trying to enter telemetry mode.");

                this.hardwareAccessInternalController.ExecuteViaTelemetryAndFittingModule(hardwarePort, tfm =>
                {
                    // implant.Id must have a value; .Value throws when it is null, before the
                    // started flag is set.
                    tfm.PrepareForPiftMeasurement(keepAliveTimeout, connectionLossTimeout, DataProtocol.Pift,
                        this.settings, implant.Id.Value, implant.Type, cancellationTokenSource.Token);
                });

                log.Debug("Telemetry and fitting module is now in telemetry mode, and implant was verified.");
                started = true;
            }
        }

        /// <summary>
        /// Does not check started or call StartMeasurement, so it relies on an earlier start having
        /// created the cancellation source.
        /// </summary>
        public IList<IList<PiftValue>> MeasureVoltages(IList<IList<PiftSingleVoltageSetup>> setupGroups,
            bool remeasure)
        {
            ThrowIfImplantOrSettingsMissing();
            log.Debug("Going to measure voltages via telemetry and fitting module.");

            var measures = this.hardwareAccessInternalController.ExecuteViaTelemetryAndFittingModule(
                hardwarePort, tfm =>
                    tfm.MeasureVoltages(setupGroups, implant, settings.PiftSettings, cancellationTokenSource.Token));

            return measures;
        }

        public PiftImplantVoltageInfo MeasureImplantVoltage()
        {
            ThrowIfImplantOrSettingsMissing();

            // Unlike MeasureVoltages, this opens a session on demand, so it also works straight
            // after StopMeasurement.
            if (this.started == false)
            {
                this.StartMeasurement();
            }

            // One burst setting is shared by both load measurements; the highload and lowload
            // setups differ only in their PiftMeasurement selector.
            var loadStimulationBurstSettings = new LoadStimulationBurstSettings(
                28,     
                0,
                PulseShape.BalancedBiphasic,
                PulsePolarity.CathodicFirst,
                (byte)keepAliveTimeout,
                925,
                39,
                39);

            // The highload measurement, where the load stimulation burst increase the total voltage.
            var highloadVoltageMeasurementPift = new PiftSingleVoltageSetup(
                TelemetrySignalRange.Square0400Mv,
                PulsePolarity.CathodicFirst,
                3,
                127,
                28,
                9,
                9,
                (byte?)PiftMeasurement.HighLoad,
                loadStimulationBurstSettings);

            // The four measurements run in a fixed order, each offset right after its load
            // reading, each as its own module call sharing the session token.
            var highloadVoltageMeasurementObjects = this.hardwareAccessInternalController.ExecuteViaTelemetryAndFittingModule(this.hardwarePort, tfm => tfm.MeasureLoadStimulationBurst(
                new List<PiftSingleVoltageSetup> { highloadVoltageMeasurementPift },
                implant,
                settings.PiftSettings,
                settings.TelemetryModeSettings,
                readStaticDataWord: false,
                cancellationToken: this.cancellationTokenSource.Token));

            log.Debug("Highload voltage measured.");

            // The offset setups carry no selector and no burst, so they go through
            // MeasureVoltagesRaw instead of MeasureLoadStimulationBurst.
            var highloadVoltageOffsetMeasurementPift = new PiftSingleVoltageSetup(
                TelemetrySignalRange.Square0400Mv,
                PulsePolarity.CathodicFirst,
                3,
                127,
                28,
                9,
                keepAliveTimeout,
                null,
                null);

            var highloadVoltageOffsetMeasurementObjects = this.hardwareAccessInternalController.ExecuteViaTelemetryAndFittingModule(this.hardwarePort, tfm => tfm.MeasureVoltagesRaw(
                new List<PiftSingleVoltageSetup> { highloadVoltageOffsetMeasurementPift },
                implant,
                settings.PiftSettings,
                readStaticDataWord: false,
                cancellationToken: this.cancellationTokenSource.Token));

            log.Debug("Highload offset voltage measured.");

            var lowloadVoltageMeasurementPift = new PiftSingleVoltageSetup(
                TelemetrySignalRange.Square0400Mv,
                PulsePolarity.CathodicFirst,
                3,
                127,
                28,
                9,
                9,
                (byte?)PiftMeasurement.LowLoad,
                loadStimulationBurstSettings);

            var lowloadVoltageMeasurementObjects = this.hardwareAccessInternalController.ExecuteViaTelemetryAndFittingModule(this.hardwarePort, tfm => tfm.MeasureLoadStimulationBurst(
                new List<PiftSingleVoltageSetup> { lowloadVoltageMeasurementPift },
                implant,
                settings.PiftSettings,
                settings.TelemetryModeSettings,
                readStaticDataWord: false,
                cancellationToken: this.cancellationTokenSource.Token));

            log.Debug("Lowload voltage measured.");

            // This setup is identical to the highload offset; only its place in the sequence,
            // after the lowload burst, sets the two apart.
            var lowloadVoltageOffsetMeasurementPift = new PiftSingleVoltageSetup(
                TelemetrySignalRange.Square0400Mv,
                PulsePolarity.CathodicFirst,
                3,
                127,
                28,
                9,
                keepAliveTimeout,
                null,
                null);

            var lowloadVoltageOffsetMeasurementObjects = this.hardwareAccessInternalController.ExecuteViaTelemetryAndFittingModule(this.hardwarePort, tfm => tfm.MeasureVoltagesRaw(
                new List<PiftSingleVoltageSetup> { lowloadVoltageOffsetMeasurementPift },
                implant,
                settings.PiftSettings,
                readStaticDataWord: false,
                cancellationToken: this.cancellationTokenSource.Token));

            log.Debug("Lowload offset voltage measured.");

            // Each call must have produced exactly one reading; any other count, including none,
            // aborts before a partial record is built.
            if (highloadVoltageMeasurementObjects.Length != 1 || highloadVoltageOffsetMeasurementObjects.Length != 1 ||
                lowloadVoltageMeasurementObjects.Length != 1 || lowloadVoltageOffsetMeasurementObjects.Length != 1)
            {
                throw new InvalidOperationException("The implant load voltages can not be determined.");
            }

            log.Debug("Implant voltage measurement done.");
            // Voltage.Value throws if a reading has no voltage. Only the high and low load
            // readings and their offsets fill slots; every other field is zero and the type is
            // object.
            return new PiftImplantVoltageInfo(
                typeof(object), 0, 0, 0,
                highloadVoltageMeasurementObjects[0].Voltage.Value,
                highloadVoltageOffsetMeasurementObjects[0].Voltage.Value,
                0, lowloadVoltageMeasurementObjects[0].Voltage.Value, lowloadVoltageOffsetMeasurementObjects[0].Voltage.Value,
                0, 0);
        }

        /// <summary>
        /// Cancel and Dispose are wrapped separately so that a failure in either, such as a
        /// repeated stop on an already disposed source, cannot skip the reboot.
        /// </summary>
        public void StopMeasurement()
        {
            try
            {
                cancellationTokenSource?.Cancel();
            }
            catch
            {
                // ignore
            }

            try
            {
                cancellationTokenSource?.Dispose();
            }
            catch
            {
                // ignore
            }

            log.Debug("Stopping the pift measurement service, triggering a master reset ...");
            // Rebooting to the standard application ends the telemetry session; clearing started
            // afterwards lets the next StartMeasurement build a fresh token source.
            this.hardwareAccessInternalController.RebootProcessorWithStandardApplication(hardwarePort);
            started = false;
        }

        /// <summary>
        /// Reports object as the coil type on every call.
        /// </summary>
        public Type CheckCoilType()
        {
            return typeof(object);
        }

        /// <summary>
        /// Guards only against a missing implant or settings; it does not check that a session has
        /// been started.
        /// </summary>
        private void ThrowIfImplantOrSettingsMissing()
        {
            if (implant == null || settings == null)
                throw new InvalidOperationException("Cannot measure voltages if neither an implant, nor SData settings were provided.");
        }
    }
}
