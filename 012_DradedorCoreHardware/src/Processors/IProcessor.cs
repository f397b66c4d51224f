/*
 * Declares the operations on a sound processor: fitting data goes into the working bank,
 * configuration and patient data are read and written, backups are created and restored, and
 * firmware, microphone check, data logging, battery and program state are reached through single
 * calls. Most operations that talk to the device take a CancellationToken. The existing remarks
 * require the device to be unlocked before any member is used. The contract includes IDisposable,
 * so whoever creates an instance also owns its disposal.
 */
using System;
using System.Threading;
using Dradedor.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Hardware.Contracts.DeviceBackup;
using Dradedor.Core.Hardware.Contracts.Patients;
using Dradedor.Core.Hardware.Contracts.Processors;
using Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging;
using Dradedor.Core.Hardware.Contracts.Processors.Status;
using Dradedor.Core.Hardware.Contracts.Services;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors
{
    /// <summary>
    /// Interface for devices which is using Asp2 firmware.
    /// </summary>
    /// <remarks>Device must already be unlocked with certificate.</remarks>
    internal interface IProcessor : IDisposable
    {
        ProcessorInformation Information { get; }
        void UpdateDeviceRevision(int deviceRevision);

        /// <summary>
        /// Overload that takes one program, while the next takes a fitting map with an indicators
        /// configuration. Both take a nullable contralateral delay in milliseconds, so the delay
        /// may be left out, and a flag telling whether the device is already activated.
        /// </summary>
        void UpdateWorkingBank(
            Dradedor.Core.Fitting.Contracts.Configurations.Programs.Program program,
            double? contralateralHearingAidDelayMilliseconds,
            bool isAlreadyActivated,
            CancellationToken cancellationToken);

        void UpdateWorkingBank(
            Dradedor.Core.Fitting.Contracts.FittingMaps.FittingMap fittingMap,
            Dradedor.Core.Fitting.Contracts.Configurations.Programs.IndicatorsConfiguration indicatorsConfiguration,
            double? contralateralHearingAidDelayMilliseconds,
            bool isAlreadyActivated,
            CancellationToken cancellationToken);

        void Reset(Dradedor.Core.Fitting.Contracts.ProductInformation productInformation, CancellationToken cancellationToken);

        (Dradedor.Core.Fitting.Contracts.Configurations.Configuration configuration, Patient patient)? ReadConfiguration(
            CancellationToken cancellationToken);

        /// <summary>
        /// Returns an Optional rather than null, so a missing patient shows up as an empty
        /// Optional.
        /// </summary>
        Optional<Patient> ReadPatient(CancellationToken cancellationToken);

        Optional<Contracts.Processors.Asp2.DataLogging.ConfigurationDescription> ReadConfigurationForDataLogging(
            CancellationToken cancellationToken);

        void WriteConfiguration(Dradedor.Core.Fitting.Contracts.Configurations.Configuration configuration, Patient patient, CancellationToken cancellationToken);
        /// <summary>
        /// The backup type selects what is captured; RestoreBackup takes no token, so a restore
        /// cannot be cancelled through this contract.
        /// </summary>
        ProcessorBackup CreateBackup(ProcessorBackupType type, CancellationToken cancellationToken);
        void RestoreBackup(ProcessorBackup backup);
        void WriteDspFirmwareImage(int dspFirmwareVersion, byte[] firmware);

        /// <summary>
        /// The observer is supplied only here, which is why StopMicrophoneCheck needs no argument.
        /// </summary>
        void StartMicrophoneCheck(IMicrophoneCheckObserver observer);
        void StopMicrophoneCheck();

        RawDataLogging GetRawDataLogging(CancellationToken cancellationToken);

        BatteryInformation ReadBatteryInformation(CancellationToken cancellationToken);

        ProgramState ReadLastActiveProgramState(CancellationToken cancellationToken);

        void RebootWithTelemetryAndFittingModule();
    }
}
