/*
 * Adapts an existing processor and its recipient coil into one object that answers both IProcessor
 * and IProcessorCoil. The constructor checks both device types once and keeps the three
 * collaborators. After that, almost every processor call is forwarded unchanged to the wrapped
 * processor, cancellation token included. Only two members draw on other parts: battery
 * information is built from the socket on each read, and coil information mixes the coil's own
 * identity with the processor's revision. No field changes after construction, so call order is
 * left to what the wrapped devices accept.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Fitting.Contracts;
using Dradedor.Legacy.Core.Fitting.Contracts.Configurations;
using Dradedor.Legacy.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Legacy.Core.Fitting.Contracts.ElectrodeChannels;
using Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Legacy.Core.Hardware.Contracts.Coils;
using Dradedor.Legacy.Core.Hardware.Contracts.DeviceBackup;
using Dradedor.Legacy.Core.Hardware.Contracts.Patients;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors.Status;

namespace Dradedor.Legacy.Core.Hardware.Processors.Button3
{
    /// <summary>
    /// A <see cref="IProcessor" /> implementation of a Button 3 device.
    /// </summary>
    public class Button3Device : IProcessor, IProcessorCoil
    {
        /// <summary>
        /// Receives every IProcessor call except BatteryInformation; its Information also supplies
        /// the revision reported for the coil.
        /// </summary>
        private readonly IProcessor processor;
        /// <summary>
        /// Read only by BatteryInformation; the constructor stores it without any check.
        /// </summary>
        private readonly II2cSocket processorSocket;
        /// <summary>
        /// Target of WriteFirmwareImage and source of the type, id and serial number in the coil
        /// information.
        /// </summary>
        private readonly IProcessorCoil processorCoil;

        /// <summary>
        /// Creates a new instance of the <see cref="Button3Device" /> class.
        /// </summary>
        /// <param name="processor">The <see cref="IProcessor" /> device.</param>
        /// <param name="processorSocket">The <see cref="II2cSocket" /> that communicates with the processor.</param>
        /// <param name="processorCoil">The <see cref="IProcessorCoil" /> device.</param>
        public Button3Device(IProcessor processor, II2cSocket processorSocket, IProcessorCoil processorCoil)
        {
            // The processor check runs first, so when both devices are wrong only the processor
            // mismatch is reported; a null processor fails here with a NullReferenceException.
            if (processor.Information.Type != ProcessorType.Button3)
            {
                throw new ArgumentException($"Invalid processor type '{processor.Information.Type}' while constructing a Button 3 processor.", nameof(processor));
            }

            // Any CoilType other than RecipientProcessorCoil throws before a field is assigned, so
            // no partly set-up object is returned.
            if (processorCoil.Information.Type != CoilType.RecipientProcessorCoil)
            {
                throw new ArgumentException($"Invalid coil type '{processorCoil.Information.Type}' for constructing a Button 3 processor.", nameof(processorCoil));
            }

            this.processor = processor;
            this.processorSocket = processorSocket;
            this.processorCoil = processorCoil;
        }

        /// <summary>
        /// Explicit implementation: this Information is reachable only through an IProcessor
        /// reference, which keeps it apart from the IProcessorCoil.Information below that has the
        /// same name.
        /// </summary>
        ProcessorInformation IProcessor.Information => processor.Information;

        /// <inheritdoc cref="IProcessor.UpdateWorkingBank(Program, IReadOnlyCollection{ElectrodeChannel}, double?, bool, CancellationToken)" />
        public void UpdateWorkingBank(Program program, IReadOnlyCollection<ElectrodeChannel> globalElectrodeChannels, double? contralateralHearingAidDelayMilliseconds, bool isAlreadyActivated, CancellationToken cancellationToken)
        {
            // Forwarded as is; this class adds no checks on the program, channels or delay.
            processor.UpdateWorkingBank(program, globalElectrodeChannels, contralateralHearingAidDelayMilliseconds, isAlreadyActivated, cancellationToken);
        }

        /// <inheritdoc cref="IProcessor.UpdateWorkingBank(FittingMap, IndicatorsConfiguration, IReadOnlyCollection{ElectrodeChannel}, double?, bool, CancellationToken)" />
        public void UpdateWorkingBank(FittingMap fittingMap, IndicatorsConfiguration indicatorsConfiguration, IReadOnlyCollection<ElectrodeChannel> globalElectrodeChannels, double? contralateralHearingAidDelayMilliseconds, bool isAlreadyActivated, CancellationToken cancellationToken)
        {
            processor.UpdateWorkingBank(fittingMap, indicatorsConfiguration, globalElectrodeChannels, contralateralHearingAidDelayMilliseconds, isAlreadyActivated, cancellationToken);
        }

        /// <inheritdoc cref="IProcessor.ResetNonDescriptiveData(CancellationToken)" />
        public void ResetNonDescriptiveData(CancellationToken cancellationToken)
        {
            processor.ResetNonDescriptiveData(cancellationToken);
        }

        /// <inheritdoc cref="IProcessor.ResetDescriptiveData(ProductInformation, CancellationToken)" />
        public void ResetDescriptiveData(ProductInformation productInformation, CancellationToken cancellationToken)
        {
            processor.ResetDescriptiveData(productInformation, cancellationToken);
        }

        /// <inheritdoc cref="IProcessor.ClearFactorySetting()" />
        public void ClearFactorySetting()
        {
            processor.ClearFactorySetting();
        }

        /// <inheritdoc cref="IProcessor.ReadConfiguration(CancellationToken)" />
        public (Configuration configuration, Patient patient)? ReadConfiguration(CancellationToken cancellationToken)
        {
            return processor.ReadConfiguration(cancellationToken);
        }

        /// <inheritdoc cref="IProcessor.WriteConfiguration(Configuration, Patient, CancellationToken)" />
        public void WriteConfiguration(Configuration configuration, Patient patient, CancellationToken cancellationToken)
        {
            processor.WriteConfiguration(configuration, patient, cancellationToken);
        }

        /// <inheritdoc cref="IProcessor.UpdateDeviceRevision(int)" />
        public void UpdateDeviceRevision(int deviceRevision)
        {
            processor.UpdateDeviceRevision(deviceRevision);
        }

        /// <inheritdoc cref="IProcessor.CreateBackup(ProcessorBackupType, CancellationToken)" />
        public ProcessorBackup CreateBackup(ProcessorBackupType type, CancellationToken cancellationToken)
        {
            // Backups go through the wrapped processor alone; this class passes nothing of the
            // coil or socket into them.
            return processor.CreateBackup(type, cancellationToken);
        }

        /// <inheritdoc cref="IProcessor.RestoreBackup(ProcessorBackup)" />
        public void RestoreBackup(ProcessorBackup backup)
        {
            processor.RestoreBackup(backup);
        }

        /// <inheritdoc cref="IProcessor.WriteDspFirmwareImage(int,byte[])" />
        public void WriteDspFirmwareImage(int dspFirmwareVersion, byte[] firmware)
        {
            processor.WriteDspFirmwareImage(dspFirmwareVersion, firmware);
        }

        /// <inheritdoc cref="IProcessor.InitializeMicrophoneCheck()" />
        public void InitializeMicrophoneCheck()
        {
            // The start and finish of the microphone check are separate forwarded calls; this
            // class keeps no flag between them, so pairing them is left to the caller and the
            // wrapped processor.
            processor.InitializeMicrophoneCheck();
        }

        /// <inheritdoc cref="IProcessor.FinalizeMicrophoneCheck()" />
        public void FinalizeMicrophoneCheck()
        {
            processor.FinalizeMicrophoneCheck();
        }

        /// <inheritdoc cref="IProcessor.BatteryInformation" />
        public BatteryInformation BatteryInformation => new BatteryInformation(processorSocket);

        /// <inheritdoc cref="IProcessor.MicrophoneLevels"/>
        public MicrophoneLevels MicrophoneLevels => processor.MicrophoneLevels;

        /// <inheritdoc cref="IProcessor.LastActiveProgram"/>
        public ProcessorProgramInformation LastActiveProgram => processor.LastActiveProgram;

        /// <summary>
        /// Built anew on each read: type, id and serial number come from the wrapped coil, the
        /// revision comes from the wrapped processor, and the last argument is always true.
        /// </summary>
        ProcessorCoilInformation IProcessorCoil.Information => new ProcessorCoilInformation(processorCoil.Information.Type, processorCoil.Information.Id, processorCoil.Information.SerialNumber, processor.Information.Revision, true);

        /// <inheritdoc cref="IProcessorCoil.WriteFirmwareImage" />
        public void WriteFirmwareImage(int targetDeviceRevision, byte[] firmware)
        {
            // Firmware goes to the coil here, unlike WriteDspFirmwareImage, which goes to the
            // processor.
            processorCoil.WriteFirmwareImage(targetDeviceRevision, firmware);
        }
    }
}
