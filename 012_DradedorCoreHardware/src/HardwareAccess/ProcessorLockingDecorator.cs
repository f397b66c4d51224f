using System;
using System.Threading;

using Dradedor.Core.Fitting.Contracts;
using Dradedor.Core.Fitting.Contracts.Configurations;
using Dradedor.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Hardware.Contracts.DeviceBackup;
using Dradedor.Core.Hardware.Contracts.Implants;
using Dradedor.Core.Hardware.Contracts.Measurements;
using Dradedor.Core.Hardware.Contracts.Patients;
using Dradedor.Core.Hardware.Contracts.Processors;
using Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging;
using Dradedor.Core.Hardware.Contracts.Processors.Status;
using Dradedor.Core.Hardware.Contracts.Services;
using Dradedor.Core.Hardware.Processors;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.HardwareAccess
{
    /// <summary>
    /// Every locked processor only exists once to ensure we maintain control over what instance is locked.
    /// </summary>
    internal class ProcessorLockingDecorator : IProcessor, IDisposable
    {
        private readonly IProcessor processor;
        private readonly HardwareSession session;

        /// <summary>
        /// The processor is not owned here, so disposing this decorator does not dispose the
        /// wrapped processor.
        /// </summary>
        internal ProcessorLockingDecorator(IProcessor processor, HardwareSession session)
        {
            this.processor = processor;
            this.session = session;
        }

        /// <summary>
        /// Gets the information.
        /// </summary>
        /// <returns>
        /// The information of the connected hardware.
        /// </returns>
        public ProcessorInformation Information => processor?.Information;

        /// <summary>
        /// Updates the processors working bank
        /// </summary>
        /// <param name="program">The Program.</param>
        public void UpdateWorkingBank(Program program, double? contralateralHearingAidDelayMilliseconds, bool isAlreadyActivated, CancellationToken cancellationToken)
        {
            // The lambda captures the arguments and runs only inside the locking strategy; the
            // wrapped call is what honours the cancellation token.
            session.Execute(this, () => processor.UpdateWorkingBank(program, contralateralHearingAidDelayMilliseconds, isAlreadyActivated, cancellationToken));
        }

        /// <summary>
        /// Updates the processors working bank
        /// </summary>
        public void UpdateWorkingBank(FittingMap fittingMap, IndicatorsConfiguration indicatorsConfiguration, double? contralateralHearingAidDelayMilliseconds, bool isAlreadyActivated, CancellationToken cancellationToken)
        {
            session.Execute(this, () => processor.UpdateWorkingBank(fittingMap, indicatorsConfiguration, contralateralHearingAidDelayMilliseconds, isAlreadyActivated, cancellationToken));
        }

        /// <summary>
        /// Resets the processor
        /// </summary>
        /// <param name="productInformation">The product information.</param>
        /// <exception cref="InvalidResponseException">
        /// Received response contains invalid command ID
        /// </exception>
        /// <exception cref="CommunicationException">Provided connection type not supported</exception>
        /// <exception cref="CommunicationException">Communication timeout</exception>
        /// <exception cref="CommunicationException">Internal SDK error occurred</exception>
        public void Reset(ProductInformation productInformation, CancellationToken cancellationToken)
        {
            // Reset goes through the same validity check, so it cannot target a processor that has
            // been reconnected since this decorator was handed out.
            session.Execute(this, () => processor.Reset(productInformation, cancellationToken));
        }

        /// <summary>
        /// Reads the patient from the processor.
        /// </summary>
        /// <returns>
        /// The patient currently stored in the processor.
        /// </returns>
        /// <exception cref="InvalidResponseException">
        /// Received response contains invalid command ID
        /// </exception>
        /// <exception cref="CommunicationException">Provided connection type not supported</exception>
        /// <exception cref="CommunicationException">Communication timeout</exception>
        /// <exception cref="CommunicationException">Internal SDK error occurred</exception>
        public Optional<Patient> ReadPatient(CancellationToken cancellationToken)
        {
            // An empty Optional comes from the wrapped processor; this layer adds only the
            // validity check and serialization.
            return session.Execute(this, () => processor.ReadPatient(cancellationToken));
        }

        /// <summary>
        /// Reads the configuration.
        /// </summary>
        /// <returns>
        /// The configuration and patient combination (wrapped in nullable value tuple) or null if no such combination was found on the device.
        /// </returns>
        /// <exception cref="InvalidResponseException">
        /// Received response contains invalid command ID
        /// </exception>
        /// <exception cref="CommunicationException">Provided connection type not supported</exception>
        /// <exception cref="CommunicationException">Communication timeout</exception>
        /// <exception cref="CommunicationException">Internal SDK error occurred</exception>
        public (Configuration configuration, Patient patient)? ReadConfiguration(CancellationToken cancellationToken)
        {
            // A null result means no configuration and patient pair was found; it is passed
            // through unchanged.
            return session.Execute(this, () => processor.ReadConfiguration(cancellationToken));
        }

        /// <summary>
        /// Reads the configuration in detail for data logging purposes.
        /// </summary>
        public Optional<ConfigurationDescription> ReadConfigurationForDataLogging(CancellationToken cancellationToken)
        {
            return session.Execute(this, () => processor.ReadConfigurationForDataLogging(cancellationToken));
        }

        /// <summary>
        /// Updates the device revision.
        /// </summary>
        /// <param name="deviceRevision">The device revision to set.</param>
        public void UpdateDeviceRevision(int deviceRevision)
        {
            session.Execute(this, () => processor.UpdateDeviceRevision(deviceRevision));
        }

        /// <summary>
        /// Create a backup of the processor contents
        /// </summary>
        /// <param name="type">Type of the backup</param>
        /// <exception cref="CommunicationException">Provided connection type not supported</exception>
        /// <exception cref="CommunicationException">Communication timeout</exception>
        /// <exception cref="CommunicationException">Internal SDK error occurred</exception>
        /// <exception cref="InvalidResponseException">Received response contains invalid command ID</exception>
        public ProcessorBackup CreateBackup(ProcessorBackupType type, CancellationToken cancellationToken)
        {
            // Backup and restore hold the execution lock for their whole run, so no other session
            // call interleaves with them.
            return session.Execute(this, () => processor.CreateBackup(type, cancellationToken));
        }

        /// <summary>
        /// Restore a backup to the processor the backup was created from.
        /// </summary>
        /// <param name="backup">The backup that wants to be restored</param>
        /// <exception cref="CommunicationException">Provided connection type not supported</exception>
        /// <exception cref="CommunicationException">Communication timeout</exception>
        /// <exception cref="CommunicationException">Internal SDK error occurred</exception>
        /// <exception cref="InvalidResponseException">Received response contains invalid command ID</exception>
        public void RestoreBackup(ProcessorBackup backup)
        {
            session.Execute(this, () => processor.RestoreBackup(backup));
        }

        public void WriteDspFirmwareImage(int dspFirmwareVersion, byte[] firmware)
        {
            // The version is passed straight through; DspFirmwareWriter supplies it from its
            // target version.
            session.Execute(this, () => processor.WriteDspFirmwareImage(dspFirmwareVersion, firmware));
        }

        public void StartMicrophoneCheck(IMicrophoneCheckObserver observer)
        {
            // Only starting and stopping are serialized; observer callbacks that arrive later are
            // not run under the session lock.
            session.Execute(this, () => processor.StartMicrophoneCheck(observer));
        }

        public void StopMicrophoneCheck()
        {
            session.Execute(this, () => processor.StopMicrophoneCheck());
        }

        public RawDataLogging GetRawDataLogging(CancellationToken cancellationToken)
        {
            return session.Execute(this, () => processor.GetRawDataLogging(cancellationToken));
        }

        public void WriteConfiguration(Configuration configuration, Patient patient, CancellationToken cancellationToken)
        {
            session.Execute(this, () => processor.WriteConfiguration(configuration, patient, cancellationToken));
        }

        public BatteryInformation ReadBatteryInformation(CancellationToken cancellationToken)
        {
            return session.Execute(this, () => processor.ReadBatteryInformation(cancellationToken));
        }

        public ProgramState ReadLastActiveProgramState(CancellationToken cancellationToken)
        {
            return session.Execute(this, () => processor.ReadLastActiveProgramState(cancellationToken));
        }

        /// <summary>
        /// After this command the port still has to be told; HardwareAccessControllerExtensions
        /// does that after the call returns.
        /// </summary>
        public void RebootWithTelemetryAndFittingModule()
        {
            session.Execute(this, () => processor.RebootWithTelemetryAndFittingModule());
        }

        /// <summary>
        /// Nothing needs releasing; the session uses Dispose only as a marker together with the
        /// nulled reference.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
        }

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~ProcessorLockingDecorator()
        {
            Dispose(false);
        }

        #endregion IDisposable Support
    }
}
