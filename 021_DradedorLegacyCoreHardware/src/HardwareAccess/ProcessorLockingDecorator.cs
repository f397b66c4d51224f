/*
 * Wraps one processor so that each command and status read goes through the owning
 * HardwareSession's Execute. Execute first checks that the session is still open and that this
 * wrapper is still its current processor, then runs the call under the port's locking strategy.
 * Results of the inner processor are handed back through Execute<T>. Information is the only
 * member read directly from the inner processor, without that check or lock.
 */
using System.Collections.Generic;
using System.Threading;
using JetBrains.Annotations;
using Dradedor.Legacy.Core.Fitting.Contracts.Configurations;
using Dradedor.Legacy.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Legacy.Core.Fitting.Contracts.ElectrodeChannels;
using Dradedor.Legacy.Core.Hardware.Contracts.DeviceBackup;
using Dradedor.Legacy.Core.Hardware.Contracts.Patients;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors.Status;

// ReSharper disable CheckNamespace
namespace Dradedor.Legacy.Core.Hardware.HardwareAccess
// ReSharper restore CheckNamespace
{
    /// <summary>
    ///     This class implements a processor locking decorator for locking the execution of a processor command
    ///     using a hardware session.
    /// </summary>
    internal class ProcessorLockingDecorator : IProcessor
    {
        /// <summary>
        /// The undecorated processor the session obtained from ConnectedHardware when it built this
        /// wrapper. It is not swapped on reconnect; the session builds a new wrapper instead.
        /// </summary>
        [NotNull]
        private readonly IProcessor processor;

        /// <summary>
        /// Used both to validate this wrapper and to serialize its calls with every other wrapper
        /// sharing the same locking strategy.
        /// </summary>
        [NotNull]
        private readonly HardwareSession session;

        public ProcessorLockingDecorator([NotNull] IProcessor processor, [NotNull] HardwareSession session)
        {
            this.processor = processor;
            this.session = session;
        }

        #region Implementation of IProcessor
        /// <summary>
        /// Read without session validation or locking, so it still answers after the session has
        /// ended.
        /// </summary>
        public ProcessorInformation Information => processor?.Information;

        /// <summary>
        /// The lambda captures the arguments. The cancellation token reaches only the inner call;
        /// with BlockedLockingStrategy, waiting for the lock does not observe it.
        /// </summary>
        public void UpdateWorkingBank(Fitting.Contracts.Configurations.Programs.Program program, IReadOnlyCollection<ElectrodeChannel> globalElectrodeChannels, double? contralateralHearingAidDelayMilliseconds, bool isAlreadyActivated, CancellationToken cancellationToken) =>
            session.Execute(
                this,
                () => processor.UpdateWorkingBank(
                                            program,
                                            globalElectrodeChannels,
                                            contralateralHearingAidDelayMilliseconds,
                                            isAlreadyActivated,
                                            cancellationToken));

        /// <summary>
        /// Overload taking a fitting map and indicators configuration; it is validated and
        /// serialized the same way as the program overload.
        /// </summary>
        public void UpdateWorkingBank(FittingMap fittingMap, IndicatorsConfiguration indicatorsConfiguration, IReadOnlyCollection<ElectrodeChannel> globalElectrodeChannels, double? contralateralHearingAidDelayMilliseconds, bool isAlreadyActivated, CancellationToken cancellationToken) =>
            session.Execute(
                this,
                () => processor.UpdateWorkingBank(
                                            fittingMap,
                                            indicatorsConfiguration,
                                            globalElectrodeChannels,
                                            contralateralHearingAidDelayMilliseconds,
                                            isAlreadyActivated,
                                            cancellationToken));

        public void ResetDescriptiveData(Fitting.Contracts.ProductInformation productInformation, CancellationToken cancellationToken)
        {
            session.Execute(
                this, () => processor.ResetDescriptiveData(productInformation, cancellationToken));
        }

        public void ResetNonDescriptiveData(CancellationToken cancellationToken)
        {
            session.Execute(this, () => processor.ResetNonDescriptiveData(cancellationToken));
        }

        public void ClearFactorySetting()
        {
            session.Execute(this, () => processor.ClearFactorySetting());
        }

        /// <summary>
        /// Returns the inner processor's result through Execute&lt;T&gt;; a null result from the
        /// inner call comes back as null.
        /// </summary>
        public (Configuration configuration, Patient patient)? ReadConfiguration(CancellationToken cancellationToken)
        {
            return session.Execute(this, () => processor.ReadConfiguration(cancellationToken));
        }

        public void UpdateDeviceRevision(int deviceRevision)
        {
            session.Execute(this, () => processor.UpdateDeviceRevision(deviceRevision));
        }

        public ProcessorBackup CreateBackup(ProcessorBackupType type, CancellationToken cancellationToken)
        {
            return session.Execute(this, () => processor.CreateBackup(type, cancellationToken));
        }

        public void RestoreBackup(ProcessorBackup backup)
        {
            session.Execute(this, () => processor.RestoreBackup(backup));
        }

        /// <summary>
        /// A firmware write holds the port lock for its whole duration, so other commands on this
        /// port wait until it returns.
        /// </summary>
        public void WriteDspFirmwareImage(int dspFirmwareVersion, byte[] firmware)
        {
            session.Execute(this, () => processor.WriteDspFirmwareImage(dspFirmwareVersion, firmware));
        }

        /// <summary>
        /// Initialize and finalize are separate locked calls, so another command on the same port
        /// may run between them.
        /// </summary>
        public void InitializeMicrophoneCheck()
        {
            session.Execute(this, () => processor.InitializeMicrophoneCheck());
        }

        public void FinalizeMicrophoneCheck()
        {
            session.Execute(this, () => processor.FinalizeMicrophoneCheck());
        }

        public void WriteConfiguration(Configuration configuration, Patient patient, CancellationToken cancellationToken)
        {
            session.Execute(this, () => processor.WriteConfiguration(configuration, patient, cancellationToken));
        }

        /// <summary>
        /// Property reads also go through Execute&lt;T&gt;. Reading one after the session ends
        /// throws InvalidOperationException, and a read waits behind any running command.
        /// </summary>
        public BatteryInformation BatteryInformation => session.Execute(this, () => processor.BatteryInformation);

        public MicrophoneLevels MicrophoneLevels => session.Execute(this, () => processor.MicrophoneLevels);

        public ProcessorProgramInformation LastActiveProgram => session.Execute(this, () => processor.LastActiveProgram) ;
        #endregion
    }
}
