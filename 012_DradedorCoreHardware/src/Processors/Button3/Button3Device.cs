/*
 * Wraps a processor and its coil as one device that answers both as a processor and as a processor
 * coil. The constructor accepts only a Button3 processor paired with a DCoilT coil. After that,
 * almost every processor call is forwarded unchanged to the wrapped processor. Battery data is the
 * exception: it is read straight over the I2C socket. The coil side reports the coil's own
 * identity combined with the processor's revision, firmware images go to the coil, and disposal
 * releases the wrapped processor only.
 */
using System;
using System.Threading;
using Dradedor.Core.Fitting.Contracts.Configurations;
using Dradedor.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Hardware.Contracts.Coils;
using Dradedor.Core.Hardware.Contracts.DeviceBackup;
using Dradedor.Core.Hardware.Contracts.Patients;
using Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging;
using Dradedor.Core.Hardware.Contracts.Processors.Status;
using Dradedor.Core.Hardware.Contracts.Services;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Fitting.Contracts;
using Dradedor.Core.Hardware.Coils;
using Dradedor.Core.Hardware.Contracts.Processors;

namespace Dradedor.Core.Hardware.Processors.Button3
{
    internal class Button3Device : IProcessor, IDisposable, IProcessorCoil
    {
        /// <summary>
        /// Receives every processor call except the battery read, and is the only member released
        /// on disposal.
        /// </summary>
        private readonly IProcessor processor;
        /// <summary>
        /// Used only to read battery information.
        /// </summary>
        private readonly II2cSocket processorSocket;
        /// <summary>
        /// Supplies the coil type, id and serial number, and receives coil firmware images.
        /// </summary>
        private readonly IProcessorCoil processorCoil;

        public Button3Device(IProcessor processor, II2cSocket processorSocket, IProcessorCoil processorCoil)
        {
            // Both checks dereference Information, so a null processor or coil fails with
            // NullReferenceException before either ArgumentException can be thrown; the socket is
            // stored without any check.
            if (processor.Information.Type != CommonTypes.ProcessorType.Button3)
            {
                throw new ArgumentException($"Invalid processor type '{processor.Information.Type}' while constructing a Button 3 processor.", nameof(processor));
            }

            if (processorCoil.Information.Type != CommonTypes.ProcessorCoilType.DCoilT)
            {
                throw new ArgumentException($"Invalid coil type '{processorCoil.Information.Type}' for constructing a Button 3 processor.", nameof(processorCoil));
            }

            this.processor = processor;
            this.processorSocket = processorSocket;
            this.processorCoil = processorCoil;
        }

        /// <summary>
        /// Implemented explicitly because IProcessorCoil also declares an Information property, of
        /// another type. Callers get one or the other depending on which interface they hold the
        /// device as.
        /// </summary>
        ProcessorInformation IProcessor.Information => processor.Information;

        public void UpdateWorkingBank(Program program, double? contralateralHearingAidDelayMilliseconds, bool isAlreadyActivated, CancellationToken cancellationToken)
        {
            processor.UpdateWorkingBank(program, contralateralHearingAidDelayMilliseconds, isAlreadyActivated, cancellationToken);
        }

        public void UpdateWorkingBank(FittingMap fittingMap, IndicatorsConfiguration indicatorsConfiguration, double? contralateralHearingAidDelayMilliseconds, bool isAlreadyActivated, CancellationToken cancellationToken)
        {
            processor.UpdateWorkingBank(fittingMap, indicatorsConfiguration, contralateralHearingAidDelayMilliseconds, isAlreadyActivated, cancellationToken);
        }

        public void Reset(ProductInformation productInformation, CancellationToken cancellationToken)
        {
            processor.Reset(productInformation, cancellationToken);
        }

        public (Configuration, Patient)? ReadConfiguration(CancellationToken cancellationToken)
        {
            return processor.ReadConfiguration(cancellationToken);
        }

        public Optional<Patient> ReadPatient(CancellationToken cancellationToken)
        {
            return processor.ReadPatient(cancellationToken);
        }

        public Optional<ConfigurationDescription> ReadConfigurationForDataLogging(CancellationToken cancellationToken)
        {
            return processor.ReadConfigurationForDataLogging(cancellationToken);
        }

        public void WriteConfiguration(Configuration configuration, Patient patient, CancellationToken cancellationToken)
        {
            processor.WriteConfiguration(configuration, patient, cancellationToken);
        }

        public void UpdateDeviceRevision(int deviceRevision)
        {
            processor.UpdateDeviceRevision(deviceRevision);
        }

        public ProcessorBackup CreateBackup(ProcessorBackupType type, CancellationToken cancellationToken)
        {
            return processor.CreateBackup(type, cancellationToken);
        }

        public void RestoreBackup(ProcessorBackup backup)
        {
            processor.RestoreBackup(backup);
        }

        public void WriteDspFirmwareImage(int dspFirmwareVersion, byte[] firmware)
        {
            processor.WriteDspFirmwareImage(dspFirmwareVersion, firmware);
        }

        public void StartMicrophoneCheck(IMicrophoneCheckObserver observer)
        {
            processor.StartMicrophoneCheck(observer);
        }

        public void StopMicrophoneCheck()
        {
            processor.StopMicrophoneCheck();
        }

        /// <summary>
        /// Reads from the I2C socket given at construction instead of asking the wrapped processor.
        /// </summary>
        public BatteryInformation ReadBatteryInformation(CancellationToken cancellationToken)
        {
            return BatteryInformation.Read(processorSocket, cancellationToken);
        }

        public ProgramState ReadLastActiveProgramState(CancellationToken cancellationToken)
        {
            return processor.ReadLastActiveProgramState(cancellationToken);
        }

        public RawDataLogging GetRawDataLogging(CancellationToken cancellationToken)
        {
            return processor.GetRawDataLogging(cancellationToken);
        }

        public void RebootWithTelemetryAndFittingModule()
        {
            processor.RebootWithTelemetryAndFittingModule();
        }

        /// <summary>
        /// A new object is built on every read. Type, id and serial number come from the coil, but
        /// the revision is processor.Information.Revision, so the reported coil revision follows
        /// the processor. The last argument is always true.
        /// </summary>
        ProcessorCoilInformation IProcessorCoil.Information =>
            new ProcessorCoilInformation(
                processorCoil.Information.Type,
                processorCoil.Information.Id,
                processorCoil.Information.SerialNumber,
                processor.Information.Revision,
                true);

        /// <summary>
        /// Unlike the calls above, this goes to the coil, not to the wrapped processor.
        /// </summary>
        public void WriteFirmwareImage(byte[] firmware)
        {
            processorCoil.WriteFirmwareImage(firmware);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose call reaches this branch; the finalizer passes false and so
            // releases nothing. The socket and the coil are not disposed here.
            if (disposing)
            {
                // An exception from disposing the processor is caught so that it does not
                // propagate out of Dispose.
                try
                {
                    processor.Dispose();
                }
                catch (Exception)
                {
                    // Disposing may throw.
                }
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            // The finalizer is suppressed because the managed cleanup has already run.
            GC.SuppressFinalize(this);
        }

        ~Button3Device()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: false);
        }
    }
}
