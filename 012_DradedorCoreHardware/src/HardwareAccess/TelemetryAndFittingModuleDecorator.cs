using System;
using System.Collections.Generic;
using System.Threading;

using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Contracts.Implants;
using Dradedor.Core.Hardware.Contracts.Measurements;
using Dradedor.Core.Hardware.Contracts.TelemetryFittingModule;
using Dradedor.Core.Hardware.Processors.TelemetryFittingModule;
using Dradedor.Core.Pift;
using Dradedor.Core.Pift.Contracts;

namespace Dradedor.Core.Hardware.HardwareAccess
{
    /// <summary>
    /// Wraps a telemetry and fitting module so every operation is checked against its session and
    /// serialized by the session's locking strategy.
    /// </summary>
    internal class TelemetryAndFittingModuleDecorator : ITelemetryAndFittingModule, IDisposable
    {
        private readonly ITelemetryAndFittingModule telemetryAndFittingModule;
        private readonly HardwareSession session;

        public TelemetryAndFittingModuleDecorator(ITelemetryAndFittingModule telemetryAndFittingModule, HardwareSession session)
        {
            this.telemetryAndFittingModule = telemetryAndFittingModule;
            this.session = session;
        }

        /// <summary>
        /// Unlike the other members, this reads straight through with no validity check or lock,
        /// and it does not guard against null.
        /// </summary>
        public TelemetryAndFittingModuleInformation Information => telemetryAndFittingModule.Information;

        /// <summary>
        /// Enters the idle mode.
        /// </summary>
        /// <exception cref="CommunicationException">Can't enter idle mode on device.</exception>
        public void EnterIdleMode(DataProtocol dataProtocol, CancellationToken cancellationToken)
        {
            // Passing this means the session rejects the call if the module was unloaded and
            // replaced since this decorator was created.
            session.Execute(this, () => telemetryAndFittingModule.EnterIdleMode(dataProtocol, cancellationToken));
        }

        /// <summary>
        /// Prepares the TEF for a PIFT measurement.
        /// </summary>
        /// <exception cref="InvalidPiftSettingsException">The provided PIFT settings are invalid and cannot be sent to the device.</exception>
        /// <exception cref="CommunicationException">Can't prepare for PIFT measurement on device.</exception>
        /// <param name="keepAliveTimeout">If no other connection message is sent to the TEF in this time window the TEF shuts down.</param>
        /// <param name="connectionLossTimeout">If a message sent to the implant is not acknowledged in this time window the communication with the implant is assumed faulty.</param>
        /// <param name="dataProtocol">DEPRECATED. The connection type.</param>
        /// <param name="settings">The measurement settings.</param>
        /// <param name="implantFuseId">The implant fuse id of the current implant.</param>
        /// <param name="implantType">The implant type.</param>
        /// <param name="cancellationToken">The cancel operation token</param>
        public void PrepareForPiftMeasurement(
            short keepAliveTimeout,
            short connectionLossTimeout,
            DataProtocol dataProtocol,
            PiftMeasurementSettings settings,
            ushort implantFuseId,
            ImplantType implantType,
            CancellationToken cancellationToken)
        {
            // Both timeouts and all settings go through unchanged; this layer adds no validation
            // of the PIFT settings.
            session.Execute(this, () => telemetryAndFittingModule.PrepareForPiftMeasurement(keepAliveTimeout, connectionLossTimeout, dataProtocol, settings, implantFuseId, implantType, cancellationToken));
        }

        /// <summary>
        /// Measures the load stimulation burst.
        /// </summary>
        /// <param name="piftSettings">The PIFT settings.</param>
        /// <param name="telemetryModeSettings">The telemetry mode settings.</param>
        /// <param name="setups">The setups.</param>
        /// <param name="implant">The implant.</param>
        /// <returns>Outputs of the load stimulation burst</returns>
        /// <exception cref="CommunicationException">Can't perform PIFT stimulation measurement on device.</exception>
        /// <exception cref="InvalidOperationException">No PIFT information was transferred to or received from the telemetry and fitting module.</exception>
        public PiftValue[] MeasureLoadStimulationBurst(IList<PiftSingleVoltageSetup> setups, IImplantDevice implant, PiftSettings piftSettings, TelemetryModeSettings telemetryModeSettings, bool readStaticDataWord, CancellationToken cancellationToken)
        {
            // The whole burst measurement runs under one hold of the execution lock, so no other
            // session call can interleave with it.
            return session.Execute(this, () => telemetryAndFittingModule.MeasureLoadStimulationBurst(setups, implant, piftSettings, telemetryModeSettings, readStaticDataWord, cancellationToken));
        }

        public IList<IList<PiftValue>> MeasureVoltages(IList<IList<PiftSingleVoltageSetup>> setupGroups, IImplantDevice implant, PiftSettings settings, CancellationToken cancellationToken)
        {
            // Every setup group is measured inside a single locked call, not one lock per group.
            return session.Execute(this, () => telemetryAndFittingModule.MeasureVoltages(setupGroups, implant, settings, cancellationToken));
        }

        public PiftValue[] MeasureVoltagesRaw(IList<PiftSingleVoltageSetup> setups, IImplantDevice implant, PiftSettings settings, bool readStaticDataWord, CancellationToken cancellationToken)
        {
            return session.Execute(this, () => telemetryAndFittingModule.MeasureVoltagesRaw(setups, implant, settings, readStaticDataWord, cancellationToken));
        }

        /// <summary>
        /// Reboots the processor with the standard module.
        /// </summary>
        public void RebootWithStandardModule()
        {
            // The session's port is told of the reboot by the caller, not here.
            session.Execute(this, () => telemetryAndFittingModule.RebootWithStandardModule());
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Our wrapper does not own the underlying instance
            }
        }

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~TelemetryAndFittingModuleDecorator()
        {
            Dispose(false);
        }

        #endregion IDisposable Support
    }
}
