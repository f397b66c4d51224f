/*
 * Implements the processor contract for one hardware family by reading and writing fitting data in
 * the device's SPI EEPROM, reached through an I2C socket. The constructor reads the trimming
 * backup bank and master trim pattern once, builds the processor information from them and sets a
 * factory-state flag that changes how configurations are read and how working banks are written.
 * Configuration writes go through a fixed order: ASIC system bank, DSP system bank, DSP setting
 * header, per-program banks, descriptive data, then the switch-on counter reset. Live tuning
 * relies on a DSP live updater that exists only after a first UpdateWorkingBank call with
 * isAlreadyActivated false. Writes to protected regions switch the EEPROM's critical-region
 * protection off and back on around them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Fitting.Contracts.Configurations;
using Dradedor.Legacy.Core.Fitting.Contracts.ElectrodeChannels;
using Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Legacy.Core.Hardware.Contracts.DeviceBackup;
using Dradedor.Legacy.Core.Hardware.Contracts.Patients;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors.Status;
using Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData;
using Dradedor.Legacy.Core.Utility.Common;
using Dradedor.Legacy.Core.Utility.Common.Crypto;
using Dradedor.Legacy.SignalProcessing.Asp2;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;

namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2
{
    public class Asp2Device : IProcessor
    {
        #region Private fields

        /// <summary>
        /// In-memory copy of the 384-byte bank read from 0x4100; it supplies processor ID,
        /// microphone weights and DSP firmware version, and is written back whole by
        /// WriteDspFirmwareImage.
        /// </summary>
        private readonly TrimmingDataBackupBank trimmingDataBackupBank;
        /// <summary>
        /// In-memory copy of the 45-byte pattern read from 0x4000; ClearFactorySetting and
        /// UpdateDeviceRevision change fields here before or after writing them.
        /// </summary>
        private readonly MasterTrimPattern masterTrimPattern;
        private readonly IEeprom eeprom;
        private readonly II2cSocket i2cSocket;
        private readonly IProcessorActivator activator;
        private readonly IKeyStore encryptionKeyStore;
        private readonly IAsymmetricKeyStore verificationKeyStore;

        /// <summary>
        /// Null until UpdateWorkingBank runs with isAlreadyActivated false; a later call with
        /// isAlreadyActivated true dereferences it, so that call depends on an earlier one on the
        /// same instance.
        /// </summary>
        private DspLiveUpdater dspLiveUpdater;

        /// <summary>
        /// True while the EEPROM carries the factory marker; ReadConfiguration then returns null
        /// and UpdateWorkingBank also fills the DSP system bank, header and setting slots 1 to 4.
        /// Only ClearFactorySetting sets it back to false.
        /// </summary>
        private bool isFactorySetting;

        #endregion

        #region Constructor

        /// <summary>
        /// Reads the EEPROM during construction, so a usable socket must be connected by then. The
        /// null check on activator runs only after those reads, and a null eepromFactory surfaces
        /// as a NullReferenceException at the Create call.
        /// </summary>
        public Asp2Device(ProcessorType type, IEepromFactory eepromFactory, II2cSocket i2cSocket, IProcessorActivator activator, IKeyStore encryptionKeyStore, IAsymmetricKeyStore verificationKeyStore)
        {
            if (i2cSocket == null)
            {
                throw new ArgumentNullException("i2cSocket", "A valid I2C socket is needed to create an Asp2Device instance.");
            }

            // Address ranges handed to the EEPROM as not protected; gaps such as 0x3CC0–0x3CDF,
            // where the ASIC system bank is read and written, and 0x4030–0x403F are left out of
            // the collection.
            SequenceCollection nonProtectedSequences = new SequenceCollection();

            nonProtectedSequences.AddSequence(0x3C00, 0x3C7F);
            nonProtectedSequences.AddSequence(0x3C80, 0x3CBF);
            nonProtectedSequences.AddSequence(0x3CE0, 0x3CFF);
            nonProtectedSequences.AddSequence(0x3D00, 0x3FFF);
            nonProtectedSequences.AddSequence(0x4000, 0x402F);
            nonProtectedSequences.AddSequence(0x4040, 0x40FF);
            nonProtectedSequences.AddSequence(0x4100, 0x42FF);
            nonProtectedSequences.AddSequence(0x4300, 0x5FFF);
            nonProtectedSequences.AddSequence(0x6000, 0x7FFF);
            nonProtectedSequences.AddSequence(0x10000, 0x1A7FF);
            nonProtectedSequences.AddSequence(0x1FF00, 0x1FFAF);
            nonProtectedSequences.AddSequence(0x20000, 0x2FFFF);
            nonProtectedSequences.AddSequence(0x30000, 0x3FFFF);

            eeprom = eepromFactory.Create(EepromType.SpiMx25r6435F, i2cSocket, nonProtectedSequences);
            // 384 bytes starting at 0x4100 cover 0x4100–0x417F.
            trimmingDataBackupBank = new TrimmingDataBackupBank(eeprom.Read(0x4100, 384, CancellationToken.None));
            // 45 bytes starting at 0x4000 cover 0x4000–0x402C.
            masterTrimPattern = new MasterTrimPattern(eeprom.Read(0x4000, 45, CancellationToken.None));

            // ReSharper disable once PossibleInvalidOperationException
            Information = new ProcessorInformation(type,
                (int)masterTrimPattern.SerialNumber.Get(), masterTrimPattern.DeviceRevision.Get(), trimmingDataBackupBank.DspFwVer.Get());

            var factoryIndicator = masterTrimPattern.FactoryIndicator.Get();

            // Compares only the first two bytes of the factory indicator against two fixed marker
            // values; any other pair counts as not factory state.
            isFactorySetting = (factoryIndicator[0] == 0xFA && factoryIndicator[1] == 0xCD);

            this.i2cSocket = i2cSocket;
            this.activator = activator ?? throw new ArgumentNullException("activator", "A valid processor activator is needed to create an Asp2Device instance.");
            this.encryptionKeyStore = encryptionKeyStore;
            this.verificationKeyStore = verificationKeyStore;
        }

        #endregion

        #region IProcessor implementation


        public ProcessorInformation Information { get; }

        /// <summary>
        /// Returns null in factory state or when the descriptive data lacks either a configuration
        /// or a patient; otherwise both are built around one shared hardware description.
        /// </summary>
        public ValueTuple<Fitting.Contracts.Configurations.Configuration, Contracts.Patients.Patient>? ReadConfiguration(CancellationToken cancellationToken)
        {
            if (isFactorySetting)
            {
                return null;
            }

            // Read before the descriptive data; it supplies the patient conversion below with the
            // stored system bank values.
            var systemBank = GetAsicSystemBank();

            // Reads the whole 0x8000-byte descriptive region (0x8000–0xFFFF) in one call, which
            // WriteConfiguration fills as a header at 0x8000 followed by blocks at header-listed
            // offsets.
            var dataSet = Asp2DescriptiveData.Deserialize(
                eeprom.Read(0x8000, 0x8000, cancellationToken),
                new Encryption(this.encryptionKeyStore), this.verificationKeyStore);

            if (!dataSet.Configuration.HasValue || !dataSet.Patient.HasValue)
            {
                return null;
            }

            DescriptiveData.PatientDescriptiveData patient = dataSet.Patient.Value;

            // Presence of any DCoilT data selects the small coil; its absence selects the large
            // one.
            var coilType = dataSet.DCoilT.HasValue ? CoilType.Small : CoilType.Large;

            Fitting.HardwareDescriptions.HardwareDescription hardwareDescription = Fitting.HardwareDescriptions.HardwareDescription.CreateForConfiguration(
                this.Information.Type,
                this.Information.SerialNumber.ToString(),
                coilType,
                patient.ImplantType,
                patient.ImplantSerialNumber,
                patient.ElectrodeArrayType);

            return new ValueTuple<Fitting.Contracts.Configurations.Configuration, Contracts.Patients.Patient>(
                    FittingDataConverter.ConvertToConfiguration(dataSet, hardwareDescription),
                    FittingDataConverter.ConvertToPatient(patient, systemBank, hardwareDescription));


        }

        /// <summary>
        /// Rejects mismatched processor type, patient identity or hardware description before
        /// writing anything. Writes are not rolled back, so a cancellation or exception partway
        /// leaves earlier banks already written.
        /// </summary>
        public void WriteConfiguration(Fitting.Contracts.Configurations.Configuration configuration, Contracts.Patients.Patient patient, CancellationToken cancellationToken)
        {
            if (configuration.HardwareDescription.Processor.Type != Information.Type)
            {
                throw new ArgumentException($"Hardware description for the configuration ({configuration.HardwareDescription.Processor.Type}) does not match the processor ({Information.Type}).", nameof(configuration));
            }

            if (configuration.PatientIdentity != patient.Identity)
            {
                throw new ArgumentException("Patient identifier within the configuration does not match the given patient's identifier.", nameof(configuration));
            }

            if (!configuration.HardwareDescription.Equals(patient.HardwareDescription))
            {
                throw new ArgumentException("Hardware descriptions for the configuration and the patient are different.", nameof(configuration));
            }

            // Item1 feeds the ASIC system bank at 0x3CC0 and Item2 the DSP system bank at 0x1EB00;
            // the DSP metadata is also reused by every per-program DSP setting image below.
            var systemBankMetadatas = FittingDataConverter.ConvertToSystemBankMetadata(trimmingDataBackupBank.ProcessorId.Get(), configuration, patient);

            SystemBankMetadata asicSystemBankMetadata = systemBankMetadatas.Item1;
            DspSystemBankMetadata dspSystemBankMetadata = systemBankMetadatas.Item2;

            eeprom.WriteSafe(0x3CC0, Asp2Assembler.AssembleAsicSystemBankImage(asicSystemBankMetadata), cancellationToken);

            // The microphone weights come from this unit's trimming data rather than from the
            // configuration, and are set before the DSP system bank image and the per-program
            // setting images are assembled from this metadata.
            dspSystemBankMetadata.Defaults.AdcGfWeightFrontMic = trimmingDataBackupBank.MicWeightFront.Get();
            dspSystemBankMetadata.Defaults.AdcGfWeightBackMic = trimmingDataBackupBank.MicWeightBack.Get();

            eeprom.WriteSafe(0x1EB00, Asp2Assembler.AssembleDspSystemBankImage(dspSystemBankMetadata), cancellationToken);

            var dspSettingTableHeader = new DspSettingTableHeader();
            dspSettingTableHeader.DataType.Set(1);
            dspSettingTableHeader.NumberOfPayloadTables.Set(25);

            // The header declares 25 payload tables with data type 1 and is written before the
            // per-program DSP settings that follow it.
            eeprom.WriteSafe(0x1A800, dspSettingTableHeader.CreateImage(true), cancellationToken);

            // Stays null when the patient has no contralateral hearing aid information, and is
            // passed as null into each program conversion.
            double? contralateralHearingAidDelayInMs = null;

            if  (patient.ContralateralHearingAidInformation.HasValue)
            {
                contralateralHearingAidDelayInMs = patient.ContralateralHearingAidInformation.Value.DelayMilliseconds;
            }

            // Write Program settings
            foreach (KeyValuePair<int, Fitting.Contracts.Configurations.Programs.Program> programPair in configuration.Programs)
            {
                var programMetadatas = FittingDataConverter.ConvertToMetadata(programPair.Value, configuration.DataLogging, configuration.DCoilT, patient.ImplantInformation.ElectrodeChannels, contralateralHearingAidDelayInMs);

                ProgramBankMetadata asicProgramBankMetadata = programMetadatas.Item1;
                DspSettingMetadata dspSettingMetadata = programMetadatas.Item2;

                eeprom.WriteSafe(EepromConstants.AsicProgramBankAddresses[programPair.Key], Asp2Assembler.AssembleAsicProgramBankImage(asicProgramBankMetadata), cancellationToken);

                // Each program yields an A and a B DSP setting image, each carrying its own start
                // address.
                var images = Asp2Assembler.AssembleDspSettingImages(programPair.Key, dspSettingMetadata, dspSystemBankMetadata, asicProgramBankMetadata);

                Image dspSettingAImage = images.Item1;
                Image dspSettingBImage = images.Item2;

                eeprom.WriteSafe(dspSettingAImage.StartAddress, dspSettingAImage.Content, cancellationToken);
                eeprom.WriteSafe(dspSettingBImage.StartAddress, dspSettingBImage.Content, cancellationToken);
            }

            // Write descriptive data.
            Asp2DescriptiveData dataSet = FittingDataConverter.ConvertToDescriptiveData(configuration, patient, new Encryption(encryptionKeyStore));
            // Each serialized entry is (type, offset, bytes); the header stores type, offset and
            // byte length so the reader can locate every block.
            var serializedDescData = dataSet.Serialize(verificationKeyStore);

            var headerDescData = new HeaderDescriptiveData(configuration.LastModifiedBy.SoftwareName,
                configuration.LastModifiedBy.SoftwareVersion, DateTime.Now, DateTime.Now,
                configuration.LastModifiedBy.HardwareName, configuration.LastModifiedBy.HardwareVersion,
                configuration.LastModifiedBy.HardwareSerialNumber,
                serializedDescData.Select(x => (x.Item1, x.Item2, x.Item3.Length)).ToArray());
            var serializedHeader = headerDescData.Serialize(verificationKeyStore);

            // The size check happens after all program banks were written but before any
            // descriptive data is written, so an oversized header leaves the descriptive region
            // untouched.
            if (serializedHeader.Length > HeaderDescriptiveData.MaxSize)
            {
                throw new ArgumentOutOfRangeException($"Serialized {headerDescData.GetType()} takes {serializedHeader.Length} bytes, exceeding the maximum size of {HeaderDescriptiveData.MaxSize}.");
            }

            eeprom.WriteSafe(0x8000, serializedHeader, cancellationToken);

            foreach (var data in serializedDescData)
            {
                if (serializedHeader.Length != 0)
                {
                    // Block offsets are relative to 0x8000, e.g. an offset of 0x200 lands at
                    // 0x8200.
                    eeprom.WriteSafe(0x8000 + data.Item2,
                        data.Item3, cancellationToken);
                }
            }

            // Runs last, after every bank and descriptive block has been written.
            ResetSwitchOnCounter();
        }

        /// <summary>
        /// Writes one program into program slot 0 for live fitting, using fitting-only data logging
        /// and no DCoilT, with signal classification switching and logging turned off. If the
        /// processor is not yet activated the working bank is written to EEPROM; otherwise the
        /// change is pushed live and volume and threshold are sent as ASIC commands.
        /// </summary>
        public void UpdateWorkingBank(Fitting.Contracts.Configurations.Programs.Program program, IReadOnlyCollection<ElectrodeChannel> globalElectrodeChannels, double? contralateralHearingAidDelayMilliseconds, bool isAlreadyActivated, CancellationToken cancellationToken)
        {
            if (program.HardwareDescription.Processor.Type != Information.Type)
            {
                throw new ArgumentException($"Hardware description for the program ({program.HardwareDescription.Processor.Type}) does not match the processor ({Information.Type}).", nameof(program));
            }

            // Built fresh from trimming data instead of read from EEPROM; the flag comes from
            // Information.Type.IsButton3().
            var dspSystemBankMetadata = new DspSystemBankMetadata
            {
                Defaults =
                {
                    AdcGfWeightFrontMic = trimmingDataBackupBank.MicWeightFront.Get(),
                    AdcGfWeightBackMic = trimmingDataBackupBank.MicWeightBack.Get(),
                    Me1550NotOpus4 = Information.Type.IsButton3(),
                }
            };

            var programMetadata = FittingDataConverter.ConvertToMetadata(
                program, DataLoggingConfiguration.CreateForFitting(program.HardwareDescription), Optional<DCoilTConfiguration>.Empty,
                globalElectrodeChannels, contralateralHearingAidDelayMilliseconds);

            ProgramBankMetadata asicProgramBankMetadata = programMetadata.Item1;
            DspSettingMetadata dspSettingMetadata = programMetadata.Item2;

            dspSettingMetadata.SignalClassification.Switching = false;
            dspSettingMetadata.SignalClassification.Logging = false;

            eeprom.WriteSafe(EepromConstants.AsicProgramBankAddresses[0], Asp2Assembler.AssembleAsicProgramBankImage(asicProgramBankMetadata), cancellationToken);

            // A fresh system bank holding only the processor ID, filled from this program as slot
            // 0, overwrites whatever system bank was stored at 0x3CC0.
            var asicSystemBankMetadata = new SystemBankMetadata(trimmingDataBackupBank.ProcessorId.Get());
            FittingDataConverter.SetSystemBankValuesByProgram(asicSystemBankMetadata, 0, program);

            eeprom.WriteSafe(0x3CC0, Asp2Assembler.AssembleAsicSystemBankImage(asicSystemBankMetadata), cancellationToken);

            // In factory state the DSP system bank, setting header and slots 1 to 4 may hold
            // nothing usable, so empty metadata is written into slots 1 to 4 to give the device
            // complete content.
            if (isFactorySetting)
            {
                eeprom.WriteSafe(0x1EB00, Asp2Assembler.AssembleDspSystemBankImage(dspSystemBankMetadata), cancellationToken);
                eeprom.WriteSafe(0x1A800, Asp2Assembler.AssembleDspSettingHeader(), cancellationToken);

                var dspSettingMetadataDummy = new DspSettingMetadata();
                var asicProgramBankMetadataDummy = new ProgramBankMetadata();

                for (int i = 1; i < 5; i++)
                {
                    var images = Asp2Assembler.AssembleDspSettingImages(i, dspSettingMetadataDummy, dspSystemBankMetadata,
                        asicProgramBankMetadataDummy);

                    Image dspSettingAImage = images.Item1;
                    Image dspSettingBImage = images.Item2;

                    eeprom.WriteSafe(dspSettingAImage.StartAddress, dspSettingAImage.Content, cancellationToken);
                    eeprom.WriteSafe(dspSettingBImage.StartAddress, dspSettingBImage.Content, cancellationToken);
                }
            }

            var dspSettingWorkingBankImage = Asp2Assembler.AssembleDspSettingWorkingBankImage(dspSettingMetadata, dspSystemBankMetadata, asicProgramBankMetadata);

            if (!isAlreadyActivated)
            {
                // 0x1A806 lies just after the setting header written at 0x1A800 elsewhere.
                this.eeprom.WriteSafe(0x1A806, dspSettingWorkingBankImage, cancellationToken);
                // Built from the same image just written and with the same 65 and 1 arguments used
                // for the setting updater in InitializeMicrophoneCheck.
                this.dspLiveUpdater = new DspLiveUpdater(dspSettingWorkingBankImage, 65, 1);
                ResetSwitchOnCounter();
            }
            else
            {
                // Throws a NullReferenceException if no earlier call on this instance created the
                // updater.
                dspLiveUpdater.ProcessUpdate(dspSettingWorkingBankImage, this.i2cSocket);
                // Both values come from slot 0 of the system bank built above and must be in
                // 0..63, or the ASIC command helpers throw ArgumentOutOfRangeException.
                ApplySetVolume(asicSystemBankMetadata.Volumes[0], cancellationToken);
                ApplySetThreshold(asicSystemBankMetadata.Thresholds[0], cancellationToken);
            }
        }

        /// <summary>
        /// Wraps a fitting map into a program and delegates; unlike the program overload, a type
        /// mismatch here raises InvalidOperationException, and the delegated call repeats the same
        /// check.
        /// </summary>
        public void UpdateWorkingBank(FittingMap fittingMap, Fitting.Contracts.Configurations.Programs.IndicatorsConfiguration indicatorsConfiguration, IReadOnlyCollection<ElectrodeChannel> globalElectrodeChannels, double? contralateralHearingAidDelayMilliseconds, bool isAlreadyActivated, CancellationToken cancellationToken)
        {
            Fitting.Contracts.Configurations.Programs.Program program = Fitting.Contracts.Configurations.Programs.Program.CreateForFitting(fittingMap, indicatorsConfiguration);

            if (program.HardwareDescription.Processor.Type != Information.Type)
            {
                throw new InvalidOperationException($"Hardware description for the program ({program.HardwareDescription.Processor.Type}) does not match the processor ({Information.Type}).");
            }

            UpdateWorkingBank(program, globalElectrodeChannels, contralateralHearingAidDelayMilliseconds, isAlreadyActivated, cancellationToken);
        }

        /// <summary>
        /// Overwrites every non-descriptive area with images built from empty metadata: system
        /// bank, program banks 0 to 4, DSP system bank, setting header, working bank, setting slots
        /// 1 to 4 and the data logging sets, and finally clears Bluetooth bonds, which briefly
        /// activates the processor.
        /// </summary>
        public void ResetNonDescriptiveData(CancellationToken cancellationToken)
        {
            ProgramBankMetadata asicProgramBankMetadataDummy = new ProgramBankMetadata();
            DspSettingMetadata dspSettingMetadata = new DspSettingMetadata();

            // Disable B1 system bank
            byte[] emptySysBankImage = Asp2Assembler.AssembleAsicSystemBankImage(new SystemBankMetadata(trimmingDataBackupBank.ProcessorId.Get()));
            eeprom.Write(0x3CC0, emptySysBankImage, cancellationToken);

            // Disable Program banks and settings
            emptySysBankImage = Asp2Assembler.AssembleAsicProgramBankImage(asicProgramBankMetadataDummy);
            // Five program banks, indexes 0 to 4, where the working bank path writes index 0 and
            // the factory path fills DSP slots 1 to 4.
            for (int i = 0; i < 5; ++i)
            {
                eeprom.Write(EepromConstants.AsicProgramBankAddresses[i], emptySysBankImage, cancellationToken);
            }

            // Write DSP empty system bank
            var dspSystemBankMetadata = new DspSystemBankMetadata
            {
                Defaults =
                {
                    AdcGfWeightFrontMic = trimmingDataBackupBank.MicWeightFront.Get(),
                    AdcGfWeightBackMic = trimmingDataBackupBank.MicWeightBack.Get(),
                    Me1550NotOpus4 = Information.Type.IsButton3()
                }
            };

            eeprom.Write(0x1EB00, Asp2Assembler.AssembleDspSystemBankImage(dspSystemBankMetadata), cancellationToken);

            // Write DSP empty setting header
            emptySysBankImage = Asp2Assembler.AssembleDspSettingHeader();
            eeprom.Write(0x1A800, emptySysBankImage, cancellationToken);

            // Write DSP empty working bank
            emptySysBankImage = Asp2Assembler.AssembleDspSettingWorkingBankImage(dspSettingMetadata, dspSystemBankMetadata, asicProgramBankMetadataDummy);
            eeprom.Write(0x1A806, emptySysBankImage, cancellationToken);

            // Write DSP empty backup banks
            for (int i = 1; i < 5; i++)
            {
                var images = Asp2Assembler.AssembleDspSettingImages(i, dspSettingMetadata, dspSystemBankMetadata, asicProgramBankMetadataDummy);

                Image dspSettingAImage = images.Item1;
                Image dspSettingBImage = images.Item2;

                eeprom.Write(dspSettingAImage.StartAddress, dspSettingAImage.Content, cancellationToken);
                eeprom.Write(dspSettingBImage.StartAddress, dspSettingBImage.Content, cancellationToken);
            }

            // Write DataLogging ASIC banks
            var asicOfflineParameterSet = new DataLoggingSystemEepromParameterSet();
            var dataLogAsicOfflineParameterSetImage = asicOfflineParameterSet.CreateImage();
            // 0x1FFB0 immediately follows the 0x1FF00–0x1FFAF range listed as not protected.
            this.eeprom.Write(0x1FFB0, dataLogAsicOfflineParameterSetImage, cancellationToken);

            var asicOnlineParameterSet = new DataLoggingAlwaysParameterSet();
            var dataLogAsicOnlineParameterSetImage = asicOnlineParameterSet.CreateImage();
            this.eeprom.Write(0x1F300, dataLogAsicOnlineParameterSetImage, cancellationToken);
            // The same data logging image is written to both 0x1F300 and 0x1F400.
            this.eeprom.Write(0x1F400, dataLogAsicOnlineParameterSetImage, cancellationToken);

            // Write BLE empty NVS
            DeleteBluetoothLowEnergyBonds();
        }

        /// <summary>
        /// Writes a header with an empty block table followed by 0xFF filler across the whole
        /// 0x8000-byte region, so every previously stored descriptive block is overwritten.
        /// </summary>
        public void ResetDescriptiveData(Fitting.Contracts.ProductInformation productInformation, CancellationToken cancellationToken)
        {
            var headerDescData = new HeaderDescriptiveData(productInformation.SoftwareName, productInformation.SoftwareVersion, DateTime.Now, DateTime.Now, productInformation.HardwareName, productInformation.HardwareVersion, productInformation.HardwareSerialNumber, Optional<IReadOnlyCollection<(DescriptiveDataType, int, int)>>.Empty);
            // A 0x8000-byte buffer prefilled with 0xFF, matching the region size ReadConfiguration
            // reads.
            var serializedHeader = ByteUtility.CreateByteArray(0x8000, 0xFF);
            headerDescData.Serialize(verificationKeyStore).CopyTo(serializedHeader, 0);

            eeprom.Write(0x8000, serializedHeader, cancellationToken);
        }


        /// <summary>
        /// Writes one three-byte pattern at 0x3C8C, runs the processor from its working bank for
        /// 1000 ms, stops it, then writes the same pattern ResetSwitchOnCounter uses. The finally
        /// block restores protection even if activation or a write throws.
        /// </summary>
        private void DeleteBluetoothLowEnergyBonds()
        {
            try
            {
                // Disable EEPROM write protection
                eeprom.EnableCriticalRegionProtection = false;

                var deleteBondingBytes = new byte[3];
                deleteBondingBytes[0] = 0xFF;
                deleteBondingBytes[1] = 0xFF;
                deleteBondingBytes[2] = 0x00;

                eeprom.Write(0x3C8C, deleteBondingBytes, CancellationToken.None);
                activator.ActivateFromWorkingBank();
                // Blocks the calling thread for the full second while the processor runs with the
                // first pattern.
                Thread.Sleep(1000);
                activator.Deactivate();

                deleteBondingBytes = new byte[3];
                deleteBondingBytes[0] = 0x00;
                deleteBondingBytes[1] = 0xE1;
                deleteBondingBytes[2] = 0xF0;

                eeprom.Write(0x3C8C, deleteBondingBytes, CancellationToken.None);
            }
            finally
            {
                // Re-enable write protection
                eeprom.EnableCriticalRegionProtection = true;
            }
        }

        /// <summary>
        /// Writes the same three bytes at 0x3C8C that DeleteBluetoothLowEnergyBonds leaves there,
        /// with protection lifted only for this write.
        /// </summary>
        private void ResetSwitchOnCounter()
        {
            try
            {
                // Disable EEPROM write protection
                eeprom.EnableCriticalRegionProtection = false;

                var writeNonVolatileFlagsBytes = new byte[3];
                writeNonVolatileFlagsBytes[0] = 0x00;
                writeNonVolatileFlagsBytes[1] = 0xE1;
                writeNonVolatileFlagsBytes[2] = 0xF0;

                eeprom.WriteSafe(0x3C8C, writeNonVolatileFlagsBytes, CancellationToken.None);
            }
            finally
            {
                // Re-enable write protection
                eeprom.EnableCriticalRegionProtection = true;
            }
        }

        /// <summary>
        /// Writes two bytes at 0x402B and 0x402C, which are offsets 43 and 44 of the 45-byte
        /// pattern read at 0x4000, then mirrors them into the in-memory pattern and clears the
        /// flag, so later calls on this instance stop treating the device as factory state.
        /// </summary>
        public void ClearFactorySetting()
        {
            try
            {
                // Disable EEPROM write protection
                eeprom.EnableCriticalRegionProtection = false;

                var resetFactorySetting = new byte[2];
                resetFactorySetting[0] = 0x05;
                resetFactorySetting[1] = 0x32;

                eeprom.Write(0x402B, resetFactorySetting, CancellationToken.None);
                masterTrimPattern.FactoryIndicator.Set(resetFactorySetting);
                isFactorySetting = false;
            }
            finally
            {
                // Re-enable write protection
                eeprom.EnableCriticalRegionProtection = true;
            }
        }

        /// <summary>
        /// Only Full captures data; any other type returns a backup with an empty image list.
        /// </summary>
        public ProcessorBackup CreateBackup(ProcessorBackupType type, CancellationToken cancellationToken)
        {
            var images = new List<Image>();

            switch (type)
            {
                case ProcessorBackupType.Full:
                    // Reads the whole EEPROM from address 0, so one image covers every region,
                    // protected or not.
                    var eepromImage = eeprom.Read(0x0, eeprom.MemorySize, cancellationToken);
                    var image = new Image(0x0, eepromImage);
                    images.Add(image);
                    break;
            }
            return new ProcessorBackup(images, type, Information);
        }

        /// <summary>
        /// Accepts only Full backups taken from a processor with the same type and serial number. A
        /// null backup raises ArgumentException.
        /// </summary>
        public void RestoreBackup(ProcessorBackup backup)
        {
            if (backup == null)
            {
                throw new ArgumentException("No backup available for restore");
            }

            if (!IsRestorePossible(backup))
            {
                throw new NotSupportedException("Restore of backup of type " + backup.Type + " is not possible for the given processor.");
            }

            // Disable EEPROM write protection
            eeprom.EnableCriticalRegionProtection = false;

            foreach (var image in backup.Images)
            {
                byte[] newImg = image.Content;
                // Only an image starting exactly at 0x3CC0 has its processor ID replaced with this
                // unit's ID; the single image CreateBackup produces starts at 0x0.
                if (image.StartAddress == 0x3CC0)
                {
                    SystemBankParameterSet sysBankImage = new SystemBankParameterSet(image.Content);
                    // Make sure we preserve processor-ID
                    sysBankImage.ProcessorId.Set(trimmingDataBackupBank.ProcessorId.Get());
                    newImg = sysBankImage.CreateImage();
                }
                eeprom.WriteSafe(image.StartAddress, newImg, CancellationToken.None);
            }

            // Re-enable write protection
            eeprom.EnableCriticalRegionProtection = true;
        }

        /// <summary>
        /// Accepts 0x100 to 0xA800 bytes; 0xA800 is the size of the 0x10000–0x1A7FF region, which
        /// ends just before the DSP setting header at 0x1A800. After the image, the version is
        /// stored in the trimming bank and in Information.
        /// </summary>
        public void WriteDspFirmwareImage(int dspFirmwareVersion, byte[] firmware)
        {
            try
            {
                // Disable EEPROM write protection
                eeprom.EnableCriticalRegionProtection = false;

                if (firmware.Length > 0xA800 || firmware.Length < 0x100)
                {
                    throw new ArgumentException("Invalid DSP firmware image size");
                }

                // Bytes 0 to 31 go to 0x10000; the next call writes from byte 128 onward at
                // 0x10080, so bytes 32 to 127 of the image are not written.
                eeprom.WriteSafe(0x10000, firmware, 0, 32, CancellationToken.None);
                eeprom.WriteSafe(0x10000 + 128, firmware, 128, firmware.Length-128, CancellationToken.None);
                trimmingDataBackupBank.DspFwVer.Set(dspFirmwareVersion);
                // Rewrites the whole 384-byte trimming bank from its in-memory copy, not just the
                // version field.
                eeprom.WriteSafe(0x4100, trimmingDataBackupBank.CreateImage(), CancellationToken.None);
                Information.UpdateDspFirmwareVersion(dspFirmwareVersion);
            }
            finally
            {
                // Re-enable write protection
                eeprom.EnableCriticalRegionProtection = true;
            }
        }

        /// <summary>
        /// Writes default DSP setting and system bank images, activates the processor from its
        /// working bank, then pushes live changes to input weights, long-term power estimation and
        /// the smoothing factor. FinalizeMicrophoneCheck must be called afterwards to deactivate.
        /// </summary>
        public void InitializeMicrophoneCheck()
        {
            var programMetaDataDummy = new ProgramBankMetadata();
            var settingMetadataDummy = new DspSettingMetadata();
            var systemBankMetadataDummy = new DspSystemBankMetadata();

            var settingParameterSet = new DspSettingParameterSet(0, settingMetadataDummy, systemBankMetadataDummy, programMetaDataDummy);
            var systemBankParameterSet = new DspSystemBankParameterSet(systemBankMetadataDummy);

            var settingImage = settingParameterSet.CreateImage();
            var systemBankImage = systemBankParameterSet.CreateImage();

            eeprom.WriteSafe(0x1A806, settingImage, CancellationToken.None);
            eeprom.WriteSafe(0x1EB00, systemBankImage, CancellationToken.None);

            activator.ActivateFromWorkingBank();

            // These local updaters are built from the default images just written; the instance
            // field dspLiveUpdater is left unchanged.
            var dspSettingUpdater = new DspLiveUpdater(settingImage, 65, 1);
            var dspSystemBankUpdater = new DspLiveUpdater(systemBankImage, 64, 0);


            settingParameterSet.Input_Weight_A_Standard.Set(0.999_755_859_375);
            settingParameterSet.Input_Weight_B_Standard.Set(0.999_755_859_375);
            settingParameterSet.Alg_Ltpowest.Set(true);

            // exp(-1/2501) is about 0.9996; it goes into the high word while the low word is set
            // to zero.
            var powerSmoothingFactor = Math.Exp(-1.0 / 2501);
            systemBankParameterSet.LongTermInputPowerSmoothingFactor_Word_Msw.Set(powerSmoothingFactor);
            systemBankParameterSet.LongTermInputPowerSmoothingFactor_Word_Lsw.Set(0);

            // The system bank update is sent before the setting update.
            dspSystemBankUpdater.ProcessUpdate(systemBankParameterSet.CreateImage(), this.i2cSocket);
            dspSettingUpdater.ProcessUpdate(settingParameterSet.CreateImage(), this.i2cSocket);
        }

        public void FinalizeMicrophoneCheck()
        {
            activator.Deactivate();
        }

        /// <summary>
        /// Every access throws NotSupportedException.
        /// </summary>
        public BatteryInformation BatteryInformation => throw new NotSupportedException($"Processor type '{Information.Type}' does not have a battery.");
        /// <summary>
        /// Each access creates a new MicrophoneLevels object over the shared socket.
        /// </summary>
        public MicrophoneLevels MicrophoneLevels => new MicrophoneLevels(i2cSocket);

        /// <summary>
        /// Sets the revision in memory, then rewrites the whole 45-byte pattern at 0x4000,
        /// including the factory indicator as currently held in memory.
        /// </summary>
        public void UpdateDeviceRevision(int deviceRevision)
        {
            try
            {
                eeprom.EnableCriticalRegionProtection = false;
                masterTrimPattern.DeviceRevision.Set(deviceRevision);
                eeprom.WriteSafe(0x4000, masterTrimPattern.CreateImage(), CancellationToken.None);
                Information.UpdateDeviceRevision(deviceRevision);
            }
            finally
            {
                // Re-enable write protection
                eeprom.EnableCriticalRegionProtection = true;
            }
        }

        /// <summary>
        /// Reads the system bank from EEPROM on every access and uses its program number to index
        /// the volume and threshold arrays.
        /// </summary>
        public ProcessorProgramInformation LastActiveProgram
        {
            get
            {
                var asicSystemBank = this.GetAsicSystemBank();
                var program = asicSystemBank.ProgramNumber;

                return new ProcessorProgramInformation(program, asicSystemBank.Volumes[program], asicSystemBank.Thresholds[program]);
            }
        }

        private bool IsRestorePossible(ProcessorBackup backup)
        {
            return
                backup.Type == ProcessorBackupType.Full
                && backup.ProcessorInformation.Type == Information.Type
                && backup.ProcessorInformation.SerialNumber == Information.SerialNumber;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// 25 bytes from 0x3CC0, read without cancellation.
        /// </summary>
        private SystemBankMetadata GetAsicSystemBank()
        {
            return Asp2Assembler.DisassembleAsicSystemBankImage(eeprom.Read(0x3CC0, 25, CancellationToken.None));
        }

        /// <summary>
        /// The checksum is the command XORed with 0x5B; for command 0x54 it is 0x0F. Both bytes go
        /// as one write to I2C address 0x69 with the 2 ms TimeSpan argument.
        /// </summary>
        private void ApplyAsicCommand(byte command, CancellationToken cancellationToken)
        {
            var checksum = (byte)(command ^ 0x5B);

            var cmd_write = new I2cCmdWrite(0x69, new byte[] { command, checksum }, true, TimeSpan.FromMilliseconds(2));
            i2cSocket.Execute(new List<I2cCmdBase> { cmd_write }, cancellationToken);
        }

        /// <summary>
        /// Values 0 to 63 fit the six low bits, and 0x40 sets the command ID; volume 20 gives 0x40
        /// | 0x14 = 0x54.
        /// </summary>
        private void ApplySetVolume(int volume, CancellationToken cancellationToken)
        {
            const byte asicVolCommandId = 0x40;
            if (volume > 63 || volume < 0) throw new ArgumentOutOfRangeException(nameof(volume));
            var byteVolume = (byte)(asicVolCommandId | (volume & 0x3F));
            this.ApplyAsicCommand(byteVolume, cancellationToken);
        }

        /// <summary>
        /// Same encoding with ID 0x80; threshold 63 gives 0xBF, sent with checksum 0xE4.
        /// </summary>
        private void ApplySetThreshold(int threshold, CancellationToken cancellationToken)
        {
            const byte asicThresholdCommandId = 0x80;
            if (threshold > 63 || threshold < 0) throw new ArgumentOutOfRangeException(nameof(threshold));
            var byteThld = (byte)(asicThresholdCommandId | (threshold & 0x3f));
            this.ApplyAsicCommand(byteThld, cancellationToken);
        }

        #endregion
    }
}
