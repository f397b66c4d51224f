namespace Dradedor.Legacy.Core.Hardware.Contracts.Processors
{
    using System.Collections.Generic;
    using System.Threading;
    using Dradedor.Legacy.Core.Fitting.Contracts;
    using Dradedor.Legacy.Core.Fitting.Contracts.Configurations;
    using Dradedor.Legacy.Core.Fitting.Contracts.Configurations.Programs;
    using Dradedor.Legacy.Core.Fitting.Contracts.ElectrodeChannels;
    using Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps;
    using Dradedor.Legacy.Core.Hardware.Contracts.DeviceBackup;
    using Dradedor.Legacy.Core.Hardware.Contracts.Patients;
    using Dradedor.Legacy.Core.Hardware.Contracts.Processors.Status;

    /// <summary>
    /// Defines the <see cref="IProcessor" />.
    /// </summary>
    public interface IProcessor
    {
        /// <summary>
        /// Gets the Information.
        /// </summary>
        ProcessorInformation Information { get; }

        /// <summary>
        /// Gets the BatteryInformation.
        /// </summary>
        BatteryInformation BatteryInformation { get; }

        /// <summary>
        /// Gets the MicrophoneLevels.
        /// </summary>
        MicrophoneLevels MicrophoneLevels { get; }

        /// <summary>
        /// Gets the LastActiveProgram.
        /// </summary>
        ProcessorProgramInformation LastActiveProgram { get; }

        /// <summary>
        /// The UpdateDeviceRevision.
        /// </summary>
        /// <param name="deviceRevision">The deviceRevision<see cref="int"/>.</param>
        void UpdateDeviceRevision(int deviceRevision);

        /// <summary>
        /// The UpdateWorkingBank.
        /// </summary>
        /// <param name="program">The program<see cref="Program"/>.</param>
        /// <param name="globalElectrodeChannels">The globalElectrodeChannels<see cref="IReadOnlyCollection{ElectrodeChannel}"/>.</param>
        /// <param name="contralateralHearingAidDelayMilliseconds">The contralateralHearingAidDelayMilliseconds<see cref="double?"/>.</param>
        /// <param name="isAlreadyActivated">The isAlreadyActivated<see cref="bool"/>.</param>
        /// <param name="cancellationToken">The cancellationToken<see cref="CancellationToken"/>.</param>
        void UpdateWorkingBank(Program program, IReadOnlyCollection<ElectrodeChannel> globalElectrodeChannels, double? contralateralHearingAidDelayMilliseconds, bool isAlreadyActivated, CancellationToken cancellationToken);
        
        /// <summary>
        /// The UpdateWorkingBank.
        /// </summary>
        /// <param name="fittingMap">The fittingMap<see cref="FittingMap"/>.</param>
        /// <param name="indicatorsConfiguration">The indicatorsConfiguration<see cref="IndicatorsConfiguration"/>.</param>
        /// <param name="globalElectrodeChannels">The globalElectrodeChannels<see cref="IReadOnlyCollection{ElectrodeChannel}"/>.</param>
        /// <param name="contralateralHearingAidDelayMilliseconds">The contralateralHearingAidDelayMilliseconds<see cref="double?"/>.</param>
        /// <param name="isAlreadyActivated">The isAlreadyActivated<see cref="bool"/>.</param>
        /// <param name="cancellationToken">The cancellationToken<see cref="CancellationToken"/>.</param>
        void UpdateWorkingBank(
            FittingMap fittingMap,
            IndicatorsConfiguration indicatorsConfiguration,
            IReadOnlyCollection<ElectrodeChannel> globalElectrodeChannels,
            double? contralateralHearingAidDelayMilliseconds,
            bool isAlreadyActivated,
            CancellationToken cancellationToken);

        /// <summary>
        /// The ResetNonDescriptiveData.
        /// </summary>
        /// <param name="cancellationToken">The cancellationToken<see cref="CancellationToken"/>.</param>
        void ResetNonDescriptiveData(CancellationToken cancellationToken);

        /// <summary>
        /// Clears the factory settings.
        /// </summary>
        void ClearFactorySetting();

        /// <summary>
        /// The ResetDescriptiveData.
        /// </summary>
        /// <param name="productInformation">The productInformation<see cref="ProductInformation"/>.</param>
        /// <param name="cancellationToken">The cancellationToken<see cref="CancellationToken"/>.</param>
        void ResetDescriptiveData(ProductInformation productInformation, CancellationToken cancellationToken);

        /// <summary>
        /// Reads the configuration and the patient.
        /// </summary>
        /// <param name="cancellationToken">The cancellationToken<see cref="CancellationToken"/>.</param>
        /// <returns>A tuple with configuration and patient if a configuration is available. <c>Null</c> otherwise.</returns>
        (Configuration configuration, Patient patient)? ReadConfiguration(CancellationToken cancellationToken);

        /// <summary>
        /// Writes a new configuration for a patient.
        /// </summary>
        /// <param name="configuration">The <see cref="Configuration"/>.</param>
        /// <param name="patient">The <see cref="Patient"/>.</param>
        /// <param name="cancellationToken">The cancellationToken<see cref="CancellationToken"/>.</param>
        void WriteConfiguration(Configuration configuration, Patient patient, CancellationToken cancellationToken);

        /// <summary>
        /// Creates the backup.
        /// </summary>
        /// <param name="type">The type<see cref="ProcessorBackupType"/>.</param>
        /// <param name="cancellationToken">The cancellationToken<see cref="CancellationToken"/>.</param>
        /// <returns>The <see cref="ProcessorBackup"/>.</returns>
        ProcessorBackup CreateBackup(ProcessorBackupType type, CancellationToken cancellationToken);

        /// <summary>
        /// Restores the backup.
        /// </summary>
        /// <param name="backup">The backup<see cref="ProcessorBackup"/>.</param>
        void RestoreBackup(ProcessorBackup backup);

        /// <summary>
        /// Writes the dsp firmware image.
        /// </summary>
        /// <param name="dspFirmwareVersion">The dspFirmwareVersion<see cref="int"/>.</param>
        /// <param name="firmware">The firmware<see cref="byte[]"/>.</param>
        void WriteDspFirmwareImage(int dspFirmwareVersion, byte[] firmware);

        /// <summary>
        /// Initialize the microphone check.
        /// </summary>
        void InitializeMicrophoneCheck();

        /// <summary>
        /// Finalize the microphone after the check.
        /// </summary>
        void FinalizeMicrophoneCheck();
    }
}
