/*
 * Drives one ASP2 hearing processor through an EEPROM reached over I2C, building each bank from
 * fitting objects and reading banks back into them. The constructor caches the master trim pattern
 * and the trimming data backup bank. Most later writes take their identity, mic weights and
 * firmware version from these two caches. Every public operation links its caller's token with the
 * instance-wide cancellation source, so Dispose cancels any operation still in flight. The
 * factory-setting flag is read once at construction and cleared by each full or first working-bank
 * write. It decides whether reads return data and whether default DSP images are written.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts;
using Dradedor.Core.Fitting.Contracts.Configurations;
using Dradedor.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Core.Hardware.Constraints;
using Dradedor.Core.Hardware.Contracts;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Hardware.Contracts.DeviceBackup;
using Dradedor.Core.Hardware.Contracts.Patients;
using Dradedor.Core.Hardware.Contracts.Processors;
using Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging;
using Dradedor.Core.Hardware.Contracts.Processors.Status;
using Dradedor.Core.Hardware.Contracts.Services;
using Dradedor.Core.Hardware.Processors.Asp2.DataLogging;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Common.KeyManagement;
using Dradedor.Core.Hardware.Processors.FrontEnd;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Hardware.Processors.SystemChecks;
using Dradedor.Core.Hardware.Processors.TelemetryFittingModule.AsicCommands;
using Dradedor.Core.Hardware.Processors.TelemetryFittingModule.EepromCommands;
using Dradedor.SignalProcessing.Asp2;
using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.ParameterSets;

namespace Dradedor.Core.Hardware.Processors.Asp2
{
    /// <summary>
    /// The implementation of an <see cref="Contracts.Processors.IProcessor"/> for the ASP2 processor.
    /// </summary>
    internal class Asp2Device: IProcessor
    {
        /// <summary>
        /// Create an instance of <see cref="Asp2Device"/>.
        /// </summary>
        public Asp2Device(
            ProcessorType type,
            IEepromFactory eepromFactory,
            II2cSocket i2cSocket,
            IProcessorActivator activator,
            IKeyStore encryptionKeyStore,
            IAsymmetricKeyStore verificationKeyStore)
        {
            //Argument checks to ensure the class is functioning
            if (i2cSocket == null)       {throw new ArgumentNullException(nameof(i2cSocket), "A valid I2C socket is needed to create an Asp2Device instance.");}
            if (activator == null)       {throw new ArgumentNullException(nameof(activator), "A valid processor activator is needed to create an Asp2Device instance.");}

            // Each region is an inclusive address range, as the "+ size - 1" form shows. The
            // program banks end at 15359, just below the first region, and 15552..15583 is left
            // open for the ASIC system bank at 0x3CC0. The switch-on counter at 0x3C8C (15500) and
            // the factory indicator at 0x402B (16427) fall inside listed regions. That is why
            // every write to them turns critical region protection off first.
            var protectedRegions = new Regions();
            protectedRegions.AddRegion(15360, 15487);
            protectedRegions.AddRegion(15488, 15551);
            protectedRegions.AddRegion(15584, 15615);
            protectedRegions.AddRegion(15616, 16383);
            protectedRegions.AddRegion(EepromConstants.MasterTrimPatternAddress, EepromConstants.MasterTrimPatternAddress + 47); // Hardware Protected, Factory Preset
            protectedRegions.AddRegion(16448, 16639);
            protectedRegions.AddRegion(EepromConstants.TrimmingDataBackupBankAddress, 17151);
            protectedRegions.AddRegion(17152, 24575);
            protectedRegions.AddRegion(24576, 32767);
            // With DspFirmwareAddress 0x10000 and DspFirmwareMaxSize 0xA800, this region ends at
            // 0x1A7FF. That is directly before the DSP setting tables at 0x1A800.
            protectedRegions.AddRegion(EepromConstants.DspFirmwareAddress, EepromConstants.DspFirmwareAddress + EepromConstants.DspFirmwareMaxSize - 1);
            protectedRegions.AddRegion(130816, 130991);
            protectedRegions.AddRegion(131072, 196607);
            protectedRegions.AddRegion(196608, 262143); // Hardware protected - Callisto FW
            // Everything below needs this eeprom, so the two banks can only be read after it is
            // created.
            eeprom = eepromFactory.Create(EepromType.AT24CM01UUMT, i2cSocket, protectedRegions);

            // The cancellation source is a field initializer, so it already exists here even
            // though the constructor body has not assigned the other fields yet.
            trimmingDataBackupBank = new TrimmingDataBackupBank(eeprom.Read(EepromConstants.TrimmingDataBackupBankAddress, EepromConstants.TrimmingDataBackupBankSize, cancellationTokenSource.Token));
            masterTrimPattern = new MasterTrimPattern(eeprom.Read(EepromConstants.MasterTrimPatternAddress, EepromConstants.MasterTrimPatternSizeUsed, cancellationTokenSource.Token));

            Information = new ProcessorInformation(
                type,
                (int)masterTrimPattern.SerialNumber.Get(), //It is the master trim pattern that holds these, not the trimming databackup bank...
                masterTrimPattern.DeviceRevision.Get(),
                trimmingDataBackupBank.DspFwVer.Get());
            // Only the first two bytes of the indicator decide the flag; any other pair counts as
            // non-factory.
            byte[] factoryIndicator = masterTrimPattern.FactoryIndicator.Get();
            isFactorySetting = (factoryIndicator[0] == 0xFA) && (factoryIndicator[1] == 0xCD);
            this.i2cSocket = i2cSocket;
            this.activator = activator;
            this.encryptionKeyStore = encryptionKeyStore;
            this.verificationKeyStore = verificationKeyStore;
        }

        #region Interface methods, IProcessor
        public ProcessorInformation Information { get; }

        /// <inheritdoc />
        public (Configuration, Patient)? ReadConfiguration(CancellationToken cancellationToken)
        {
            // A device still in its factory setting holds no written configuration, so null is
            // returned instead of decoding the descriptive area.
            if (isFactorySetting == false) //Non-factory setting
            {
                // The linked source fires when either the caller cancels or this instance is
                // disposed.
                using (var internalCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationTokenSource.Token, cancellationToken))
                {
                    SystemBankMetadata systemBank = GetAsicSystemBank(internalCancellationTokenSource.Token);
                    // Only the Cros and BiCros lateral configurations count as having a
                    // contralateral aid. The system bank is read fresh from EEPROM, not taken from
                    // a cache.
                    bool hasContralateralHearingAid = systemBank.LateralConfiguration == LateralConfiguration.BiCros || systemBank.LateralConfiguration == LateralConfiguration.Cros;

                    var descriptiveData = new Asp2DescriptiveData(eeprom, verificationKeyStore, encryptionKeyStore);
                    return descriptiveData.Read(hasContralateralHearingAid, Information, internalCancellationTokenSource.Token);
                }
            }

            return null;
        }

        /// <inheritdoc />
        public Optional<Patient> ReadPatient(CancellationToken cancellationToken)
        {
            if (isFactorySetting == false) //Non-factory setting
            {
                using (var internalCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationTokenSource.Token, cancellationToken))
                {
                    SystemBankMetadata systemBank = GetAsicSystemBank(internalCancellationTokenSource.Token);
                    bool hasContralateralHearingAid = systemBank.LateralConfiguration == LateralConfiguration.BiCros || systemBank.LateralConfiguration == LateralConfiguration.Cros;

                    var descriptiveData = new Asp2DescriptiveData(eeprom, verificationKeyStore, encryptionKeyStore);
                    return descriptiveData.ReadPatient(Information, hasContralateralHearingAid, internalCancellationTokenSource.Token);
                }
            }

            return null;
        }

        /// <inheritdoc />
        public Optional<ConfigurationDescription> ReadConfigurationForDataLogging(CancellationToken cancellationToken)
        {
            // Unlike the other two reads, this one needs no system bank, because the contralateral
            // flag is not passed.
            if (isFactorySetting == false) //Non-factory setting
            {
                using (var internalCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationTokenSource.Token, cancellationToken))
                {
                    var descriptiveData = new Asp2DescriptiveData(eeprom, verificationKeyStore, encryptionKeyStore);
                    return descriptiveData.ReadForDataLogging(internalCancellationTokenSource.Token);
                }
            }

            return null;
        }

        /// <inheritdoc />
        public void WriteConfiguration(Configuration configuration, Patient patient, CancellationToken cancellationToken)
        {
            // Both checks run before any image is built, so a mismatched processor type or patient
            // leaves the EEPROM untouched.
            ConfigurationConstraints.ValidateProcessorType(configuration, Information.Type);
            ConfigurationConstraints.ValidateAssociatedPatient(configuration, patient);

            var images = new List<Image>();

            // The system bank starts from the processor id in the cached trimming bank, not from
            // the system bank currently stored in EEPROM.
            var systemBankMetadata = new SystemBankMetadata(trimmingDataBackupBank.ProcessorId.Get());
            MetadataConverter.SetSystemBankMetadata(systemBankMetadata, configuration, patient);
            images.Add(Asp2Assembler.AssembleAsicSystemBankImage(systemBankMetadata));

            // The same DSP system bank metadata is reused for every program's setting images
            // below.
            var dspSystemBankMetadata = CreateDspSystemBankMetadata();
            MetadataConverter.SetDspSystemBankMetadata(dspSystemBankMetadata, configuration, patient);
            images.Add(Asp2Assembler.AssembleDspSystemBankImage(dspSystemBankMetadata));

            images.Add(Asp2Assembler.AssembleDspSettingHeader());

            // The delay stays null when the patient has no contralateral aid, and each program is
            // then built without it.
            double? contralateralHearingAidDelayMilliseconds = null;
            if (patient.ContralateralHearingAidInformation != null)
            {
                contralateralHearingAidDelayMilliseconds = patient.ContralateralHearingAidInformation.Value.DelayMilliseconds;
            }

            // Each program yields three images: its ASIC program bank, its DSP setting table and
            // its DSP setting header. These go after the three system-level images.
            foreach (var kvp in configuration.Programs)
            {
                var (programBankMetadata, dspSettingMetadata) = MetadataConverter.CreateProgramMetadata(kvp.Value, configuration.DataLogging, contralateralHearingAidDelayMilliseconds);

                images.Add(Asp2Assembler.AssembleAsicProgramBankImage(kvp.Key, programBankMetadata));

                var (dspSettingTableImage, dspSettingHeaderImage) = Asp2Assembler.AssembleDspSettingImages(kvp.Key, dspSettingMetadata, dspSystemBankMetadata, programBankMetadata);
                images.Add(dspSettingTableImage);
                images.Add(dspSettingHeaderImage);
            }

            // All images are written before the descriptive data, and cancelling between writes
            // can leave only part of them written.
            using (var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationTokenSource.Token, cancellationToken))
            {
                images.ForEach(image => eeprom.WriteSafe(image, linkedTokenSource.Token));
                new Asp2DescriptiveData(eeprom, verificationKeyStore, encryptionKeyStore).Write(configuration, patient, linkedTokenSource.Token);
            }

            // These three run outside the using block with CancellationToken.None, so they can no
            // longer be cancelled once the images are in place.
            ResetSwitchOnCounter();
            ClearFactorySetting();
            ResetDataLoggingSwitchableSegments();
        }


        /// <inheritdoc />
        public void UpdateWorkingBank(Program program, double? contralateralHearingAidDelayMilliseconds, bool isAlreadyActivated, CancellationToken cancellationToken)
        {
            ProgramConstraints.ValidateProcessorType(program, Information.Type);

            var dspSystemBankMetadata = CreateDspSystemBankMetadata();

            // A fitting-only data logging configuration is built from the program's hardware
            // description instead of coming from a full configuration.
            var (programBankMetadata, dspSettingMetadataIn) = MetadataConverter.CreateProgramMetadata(program,
                DataLoggingConfiguration.CreateForFitting(program.HardwareDescription), contralateralHearingAidDelayMilliseconds);
            var dspSettingMetadata = dspSettingMetadataIn;
            // Switching and logging of signal classification are turned off for the working bank
            // only; the metadata created just above is the object changed.
            dspSettingMetadata.SignalClassification.Switching = false;
            dspSettingMetadata.SignalClassification.Logging = false;

            using (var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationTokenSource.Token, cancellationToken))
            {
                var images = new List<Image>();

                // AsicProgramBank
                images.Add(Asp2Assembler.AssembleAsicProgramBankImage(0, programBankMetadata));

                // AsicSystemBank
                SystemBankMetadata asicSystemBank = GetAsicSystemBank(linkedTokenSource.Token);
                // The stored system bank is read back and only its working-bank fields are
                // changed, so other fields written by a full configuration are kept.
                MetadataConverter.SetSystemBankMetadataForWorkingBank(asicSystemBank, program);
                images.Add(Asp2Assembler.AssembleAsicSystemBankImage(asicSystemBank));

                // A device still in its factory setting gets default DSP images, so the working
                // bank has system data around it.
                if (isFactorySetting)
                {
                    images.AddRange(Asp2Assembler.AssembleDefaultDspImages(dspSystemBankMetadata, false));
                }

                images.ForEach(image => eeprom.WriteSafe(image, linkedTokenSource.Token));

                // Write the DspSettingWorkingBank last, resulting in EEPROM.Write only sending one I2C command (this is done for maintaining connectivity with calibration jig)
                Image dspSettingWorkingBankImage = Asp2Assembler.AssembleDspSettingWorkingBankImage(dspSettingMetadata, dspSystemBankMetadata, programBankMetadata);

                // When false, this must come first on the instance, because the else branch uses
                // the live updater created here. The working bank image is written, and the
                // updater is seeded with the same content using the values 65 and 1.
                if (!isAlreadyActivated) // If live update has not yet been prepared, needs to write to eeprom and initialize LiveUpdater object
                {
                    eeprom.WriteSafe(dspSettingWorkingBankImage, linkedTokenSource.Token);
                    dspLiveUpdater = new Ezairo6200LiveUpdater(i2cSocket, dspSettingWorkingBankImage.Content, 65, 1);
                    ResetSwitchOnCounter();
                    ClearFactorySetting();
                }
                else // Live update is prepared and may be processed instead of writing to eeprom and update device
                {
                    // On later calls the DSP content goes through the live updater with no EEPROM
                    // write of the working bank. Volume and AGC threshold for slot 0 are then
                    // pushed straight to the ASIC from the system bank just assembled.
                    dspLiveUpdater.ProcessUpdate(dspSettingWorkingBankImage.Content);
                    ApplySetVolume(asicSystemBank.Volumes[0], linkedTokenSource.Token);
                    ApplySetAgcThreshold(asicSystemBank.Thresholds[0], linkedTokenSource.Token);
                }
            }
        }

        /// <inheritdoc />
        public void UpdateWorkingBank(FittingMap fittingMap, IndicatorsConfiguration indicatorsConfiguration, double? contralateralHearingAidDelayMilliseconds, bool isAlreadyActivated, CancellationToken cancellationToken)
        {
            // A fitting map and indicators are first turned into a program, so both overloads
            // share one path.
            UpdateWorkingBank(Program.CreateForFitting(fittingMap, indicatorsConfiguration), contralateralHearingAidDelayMilliseconds, isAlreadyActivated, cancellationToken);
        }

        /// <inheritdoc />
        public void Reset(ProductInformation productInformation, CancellationToken cancellationToken)
        {
            // The order matters: the descriptive area is rebuilt first, then the banks, then the
            // factory indicator is cleared. Bonds are deleted last, and that step ignores the
            // token.
            using (var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationTokenSource.Token, cancellationToken))
            {
                ResetDescriptiveData(productInformation, linkedTokenSource.Token);
                ResetNonDescriptiveData(linkedTokenSource.Token);
                ClearFactorySetting();
                DeleteBluetoothLowEnergyBonds();
            }
        }

        /// <inheritdoc />
        public ProcessorBackup CreateBackup(ProcessorBackupType type, CancellationToken cancellationToken)
        {
            // For backwards compatibility with Turing implementation,
            // the type is introduced here to be able to create different kind of backups for the device.
            // Currently, only a full backup is implemented.
            var images = new List<Image>();
            // Only Full is handled; any other type falls through and yields a backup with an empty
            // image list.
            switch (type)
            {
                case ProcessorBackupType.Full:
                {
                    using (var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationTokenSource.Token, cancellationToken))
                    {
                        // The whole EEPROM is read as one image starting at address 0, so a
                        // restore writes back every byte, protected regions included.
                        images.Add(new Image(0, eeprom.Read(0, eeprom.MemorySize, linkedTokenSource.Token)));
                    }
                    break;
                }
            }

            return new ProcessorBackup(images, type, Information);
        }

        /// <inheritdoc />
        public void RestoreBackup(ProcessorBackup backup)
        {

            // Both checks run before protection is turned off, so a rejected backup changes
            // nothing.
            ProcessorBackupConstraints.ValidateBackupType(backup.Type);
            ProcessorBackupConstraints.ValidateProcessorInformation(backup.ProcessorInformation, Information);
            try
            {
                // Protection is off for the whole loop and is turned back on in finally even if a
                // write throws. The writes use CancellationToken.None, so disposing this instance
                // does not stop a restore.
                eeprom.EnableCriticalRegionProtection = false;
                backup.Images.ForEach(image => eeprom.WriteSafe(image, CancellationToken.None));
            }
            finally
            {
                eeprom.EnableCriticalRegionProtection = true;
            }
        }

        /// <inheritdoc />
        public void WriteDspFirmwareImage(int dspFirmwareVersion, byte[] firmware)
        {
            try
            {
                eeprom.EnableCriticalRegionProtection = false;

                // The size check sits inside the try so protection is restored if it throws. Sizes
                // from 0x100 to 0xA800 inclusive pass, and the minimum of 256 keeps "Length - 128"
                // positive.
                if (firmware.Length > (EepromConstants.DspFirmwareMaxSize) || firmware.Length < EepromConstants.DspFirmwareMinSize)
                {
                    throw new ArgumentException("Invalid DSP firmware image size");
                }

                // DSP Firmware should be written in two parts due to the fact that DSP CRC calculation is located
                // at the address of 65632 including the expected value which needs to be overwritten.
                eeprom.WriteSafe(EepromConstants.DspFirmwareAddress, firmware, 0, 32, CancellationToken.None);
                // Offsets 32..127 of the image are skipped. With the firmware at 0x10000, the
                // address 65632 named in the comment above is offset 96, inside that gap. For a
                // 256-byte image, bytes 0..31 and then bytes 128..255 are written.
                eeprom.WriteSafe(EepromConstants.DspFirmwareAddress + 128, firmware, 128, firmware.Length - 128, CancellationToken.None);

                // The cached trimming bank is updated and rewritten whole, and Information is
                // updated only after both EEPROM writes succeed.
                trimmingDataBackupBank.DspFwVer.Set(dspFirmwareVersion);
                eeprom.WriteSafe(EepromConstants.TrimmingDataBackupBankAddress, trimmingDataBackupBank.CreateImage(true), CancellationToken.None);

                Information.UpdateDspFirmwareVersion(dspFirmwareVersion);
            }
            finally
            {
                eeprom.EnableCriticalRegionProtection = true;
            }
        }

        /// <inheritdoc />
        public void StartMicrophoneCheck(IMicrophoneCheckObserver observer)
        {
            // Any running check is stopped first, so at most one microphone check exists per
            // instance.
            StopMicrophoneCheck();

            // The check gets the factory flag as it stands now, along with fresh DSP system bank
            // metadata from the cached trim data.
            microphoneCheck = new MicrophoneCheck(eeprom, i2cSocket, activator, isFactorySetting, CreateDspSystemBankMetadata());
            microphoneCheck.Value.Start(observer, cancellationTokenSource.Token);
        }

        /// <inheritdoc />
        public void StopMicrophoneCheck()
        {
            if (microphoneCheck.HasValue)
            {
                microphoneCheck.Value.Stop();
                microphoneCheck = null;
            }
        }

        /// <inheritdoc />
        public BatteryInformation ReadBatteryInformation(CancellationToken cancellationToken)
        {
            // ASP2 processors report no battery, so this always throws whatever the token.
            throw new NotSupportedException($"Processor type '{Information.Type}' does not have a battery.");
        }

        /// <inheritdoc />
        public void UpdateDeviceRevision(int deviceRevision)
        {
            try
            {
                eeprom.EnableCriticalRegionProtection = false;

                // The new revision goes into the cached pattern first, so the rewritten image
                // below carries it.
                masterTrimPattern.DeviceRevision.Set(deviceRevision);
                // The whole master trim pattern image is rewritten from the cached copy, including
                // the factory indicator as last set on this instance.
                eeprom.WriteSafe(EepromConstants.MasterTrimPatternAddress, masterTrimPattern.CreateImage(true), CancellationToken.None);

                Information.UpdateDeviceRevision(deviceRevision);
            }
            finally
            {
                eeprom.EnableCriticalRegionProtection = true;
            }
        }

        /// <inheritdoc />
        public ProgramState ReadLastActiveProgramState(CancellationToken cancellationToken)
        {
            // The program number stored in the system bank picks both the program bank and the
            // Volumes and Thresholds entries. A value outside 0..4 fails on the five-entry address
            // list.
            using (var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationTokenSource.Token, cancellationToken))
            {
                SystemBankMetadata systemBank = GetAsicSystemBank(linkedTokenSource.Token);
                int programNumber = systemBank.ProgramNumber;
                AgcRcParameterSet agcRc = GetAgcRcParameterSet(programNumber, linkedTokenSource.Token);
                // The raw volume is scaled by (AVol + 1) / 64 and offset by KVol. For example, a
                // volume of 32 with AVol 63 and KVol 0 gives floor(32 * 64 / 64) + 0 = 32. Then
                // round(32 / 63 * 100) = 51 percent, clamped to 0..100.
                int volumeLevel = (int)Math.Floor(systemBank.Volumes[programNumber]*(agcRc.AVol + 1)/64.0) + agcRc.KVol;
                var volumeLevelPercentage = (int)System.Math.Round((volumeLevel / 63.0) * 100, MidpointRounding.AwayFromZero).Clamp(0, 100);

                // The MMI scale is inverted for sensitivity, thus the conversion below is needed for MMI to understand the output.
                var sensitivityLevelPercentage = (int)System.Math.Round((systemBank.Thresholds[programNumber] / 63.0) * 100, MidpointRounding.AwayFromZero).Clamp(0, 100);
                // The threshold percentage is inverted. A threshold of 63 gives 100 percent
                // sensitivity and 0 percent noise reduction, and a threshold of 0 gives 100
                // percent noise reduction.
                int noiseReductionPercentage = 100 - sensitivityLevelPercentage;
                return new ProgramState(programNumber, volumeLevelPercentage, noiseReductionPercentage);
            }
        }

        /// <inheritdoc />
        public RawDataLogging GetRawDataLogging(CancellationToken cancellationToken)
        {
            // The director walks the data logging segments in EEPROM and the raw segment builder
            // collects them into the returned structure.
            var segmentBuilder = new RawSegmentBuilder();
            var rawDataLoggingDirector = new RawDataLoggingDirector(segmentBuilder);
            return rawDataLoggingDirector.ConstructRawDataLogging(eeprom, cancellationToken);
        }

        /// <inheritdoc />
        public void RebootWithTelemetryAndFittingModule()
        {
            // The order matters: write protection is lifted, the counter and the application index
            // are written, and protection is restored. Only then is the master reset sent. None of
            // these steps can be cancelled.
            TriggerAsicWriteProtectionOff commandDisableWriteProtection = AsicCommandFactory.CreateDisableWriteProtection();
            commandDisableWriteProtection.Execute(i2cSocket, CancellationToken.None);

            ResetSwitchOnCounter();

            WriteApplicationIndexOneSetting commandSetApplicationIndex = EepromCommandsFactory.CreateWriteApplicationIndexOne();
            commandSetApplicationIndex.Execute(i2cSocket, CancellationToken.None);

            TriggerAsicWriteProtectionOn commandEnableWriteProtection = AsicCommandFactory.CreateEnableWriteProtection();
            commandEnableWriteProtection.Execute(i2cSocket, CancellationToken.None);

            TriggerAsicMasterReset commandTriggerMasterReset = AsicCommandFactory.CreateTriggerMasterReset();
            commandTriggerMasterReset.Execute(i2cSocket, CancellationToken.None);
        }

        #endregion

        #region IDisposable implementation

        /// <inheritdoc />
        public void Dispose()
        {
            // The finalizer is suppressed because all cleanup happens on the disposing path.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clean up managed and unmanaged resources.
        /// </summary>
        /// <param name="disposing">Use <c>false</c> if the method is called by the finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Cancelling first stops any operation using a linked token. Each step swallows
                // its own exception, so a second Dispose does not throw.
                try {cancellationTokenSource.Cancel();} catch { /* Ignore */}
                try {cancellationTokenSource.Dispose();} catch { /* Ignore */}
            }
        }

        /// <summary>
        /// RSP clean-up before garbage collection.
        /// </summary>
        ~Asp2Device()
        {
            // With false nothing is released, because the cancellation source is a managed object.
            Dispose(false);
        }

        #endregion

        #region Private implementation

        /// <summary>
        /// Only the first 25 bytes of the bank are read, which is enough for disassembly.
        /// </summary>
        private SystemBankMetadata GetAsicSystemBank(CancellationToken cancellationToken)
        {
            return Asp2Assembler.DisassembleAsicSystemBankImage(eeprom.Read(EepromConstants.AsicSystemBankAddress, EepromConstants.AsicSystemBankSizeUsed, cancellationToken));
        }

        private AgcRcParameterSet GetAgcRcParameterSet(int programNumber, CancellationToken cancellationToken)
        {
            // 146 bytes are read from the start of the chosen program bank and used only for
            // volume calculations.
            return AgcRcParameterSet.LoadForCalculations(eeprom.Read(EepromConstants.AsicProgramBankAddresses[programNumber], 146, cancellationToken));
        }

        private DspSystemBankMetadata CreateDspSystemBankMetadata()
        {
            // The mic weights come from the cached trimming bank, so the DSP defaults follow the
            // device's trim data and not the configuration.
            var result = new DspSystemBankMetadata
            {
                Defaults =
                {
                    AdcGfWeightFrontMic = trimmingDataBackupBank.MicWeightFront.Get(),
                    AdcGfWeightBackMic = trimmingDataBackupBank.MicWeightBack.Get(),
                    Me1550NotOpus4 = Information.Type.IsButton3()
                }
            };
            return result;
        }

        private void ApplyAsicCommand(byte command, CancellationToken cancellationToken)
        {
            // For example, a volume command 0x4A is sent with 0x4A ^ 91 = 0x11 as its complement.
            byte complementedCommand = (byte)(command ^ 91); //cmd byte protected by XORwith 5B in ASIC

            // Command and complement travel as one two-byte write to device address 105, with a 2
            // ms wait.
            var i2cCommand = new I2cCmdWrite(105, new[] {command, complementedCommand }, true, TimeSpan.FromMilliseconds(2)); //i2c time waiting set to 2ms for driverFit during adaptions
            i2cSocket.Execute(new List<I2cCmdBase> { i2cCommand }, cancellationToken);
        }

        private void ApplySetVolume(int volume, CancellationToken cancellationToken)
        {
            if (volume > 63 || volume < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(volume), "Volume is out of the expected range [0, 63]");
            }

            // The top bits select the register and the low six bits carry the value. For example,
            // volume 10 becomes 0x40 | 10 = 0x4A. The range check above keeps the value from
            // spilling into the register bits.
            byte volumeRegister = (byte)(0x40 | volume);
            ApplyAsicCommand(volumeRegister, cancellationToken);
        }

        private void ApplySetAgcThreshold(int agcThreshold, CancellationToken cancellationToken)
        {
            if (agcThreshold > 63 || agcThreshold < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(agcThreshold), "AGC threshold is out of the expected range [0, 63]");
            }

            // An AGC threshold of 20 becomes 0x80 | 20 = 0x94; 0x80 and the volume's 0x40 give the
            // two registers different top bits.
            byte agcThresholdRegister = (byte)(0x80 | agcThreshold);
            ApplyAsicCommand(agcThresholdRegister, cancellationToken);
        }

        private void ResetNonDescriptiveData(CancellationToken cancellationToken)
        {
            var images = new List<Image>();
            // The system bank is reset from the processor id alone, and every program bank, DSP
            // image and data logging image goes back to its defaults.
            images.Add(Asp2Assembler.AssembleAsicSystemBankImage(new SystemBankMetadata(trimmingDataBackupBank.ProcessorId.Get())));
            images.AddRange(Asp2Assembler.AssembleDefaultAsicProgramBankImages());
            images.AddRange(Asp2Assembler.AssembleDefaultDspImages(CreateDspSystemBankMetadata(), true));
            images.AddRange(Asp2Assembler.AssembleDefaultDataLoggingImages());
            images.ForEach(image => eeprom.Write(image, cancellationToken));
        }

        private void ResetDescriptiveData(ProductInformation productInformation, CancellationToken cancellationToken)
        {
            // The header lists no data groups and uses the current time for both of its dates.
            var headerDataGroup = new DescriptiveData.HeaderDataGroup(new (DescriptiveData.DataGroupType, int, int)[0],
                productInformation, DateTime.Now, DateTime.Now, verificationKeyStore);

            // The whole 0x8000-byte area is filled with 0xFF and only the header is copied to its
            // start, so every earlier descriptive record is overwritten.
            var image = ByteUtility.CreateByteArray(EepromConstants.DescriptiveDataAreaSize, 0xFF);
            headerDataGroup.GenerateImage().CopyTo(image, 0);
            eeprom.Write(EepromConstants.DescriptiveDataAreaAddress, image, cancellationToken);
        }

        private void DeleteBluetoothLowEnergyBonds()
        {
            try
            {
                eeprom.EnableCriticalRegionProtection = false;
                // These three bytes are written to the switch-on counter before the device is
                // activated from the working bank.
                var image1 = new byte[] { 0xFF, 0xFF, 0 };
                eeprom.Write(EepromConstants.SwitchOnCounterAddress, image1, CancellationToken.None);

                // The device runs for one second between the two counter writes. This blocks the
                // calling thread and ignores any cancellation token.
                activator.ActivateFromWorkingBank();
                Thread.Sleep(TimeSpan.FromMilliseconds(1000));
                activator.Deactivate();

                // These are the same three bytes ResetSwitchOnCounter writes, so the counter ends
                // in its reset state.
                var image2 = new byte[] { 0, 0xE1, 0xF0 };
                eeprom.Write(EepromConstants.SwitchOnCounterAddress, image2, CancellationToken.None);
            }
            finally
            {
                eeprom.EnableCriticalRegionProtection = true;
            }
        }

        private void ResetSwitchOnCounter()
        {
            try
            {
                // Protection is restored in finally even when the write throws.
                eeprom.EnableCriticalRegionProtection = false;
                eeprom.WriteSafe(EepromConstants.SwitchOnCounterAddress,new byte[] { 0, 0xE1, 0xF0 }, CancellationToken.None);
            }
            finally
            {
                eeprom.EnableCriticalRegionProtection = true;
            }
        }

        private void ClearFactorySetting()
        {
            try
            {
                eeprom.EnableCriticalRegionProtection = false;
                // Only the first two indicator bytes are written, at the indicator's own address
                // inside the master trim pattern.
                eeprom.Write(EepromConstants.FactoryIndicatorAddress, new byte[] {0x5, 0x32}, CancellationToken.None);
                // The cached pattern is changed to match the EEPROM, so a later
                // UpdateDeviceRevision does not write the old indicator back.
                byte[] factoryIndicator = masterTrimPattern.FactoryIndicator.Get();
                factoryIndicator[0] = 0x5;
                factoryIndicator[1] = 0x32;
                masterTrimPattern.FactoryIndicator.Set(factoryIndicator);
                // Once cleared, the flag stays false for the rest of the instance's life, because
                // nothing sets it true again.
                isFactorySetting = false;
            }
            finally
            {
                eeprom.EnableCriticalRegionProtection = true;
            }
        }

        private void ResetDataLoggingSwitchableSegments()
        {
            // One default image is written to two addresses 0x80 apart.
            byte[] image = (new DataLoggingSwitchableParameterSet()).CreateImage(true);
            eeprom.WriteSafe(0x1F200, image, CancellationToken.None);
            eeprom.WriteSafe(0x1F280, image, CancellationToken.None);

            byte[] switchableSetting = (new DataLoggingSwitchableSettingParameterSet()).CreateImage(true);

            // The switchable setting is written to five primary and five mirror segments, which
            // needs at least five entries in each address list.
            for (int i = 0; i < 5; i++)
            {
                eeprom.WriteSafe(Contracts.Processors.Asp2.DataLogging.SegmentSwitchableSetting.PrimarySegmentAddresses[i], switchableSetting, CancellationToken.None);
                eeprom.WriteSafe(Contracts.Processors.Asp2.DataLogging.SegmentSwitchableSetting.MirrorSegmentAddresses[i], switchableSetting, CancellationToken.None);
            }
        }

        #endregion private

        #region Private readonly fields

        /// <summary>
        /// Cached at construction, then changed and rewritten only by WriteDspFirmwareImage.
        /// </summary>
        private readonly TrimmingDataBackupBank trimmingDataBackupBank;
        /// <summary>
        /// Cached at construction, then changed only by UpdateDeviceRevision and
        /// ClearFactorySetting.
        /// </summary>
        private readonly MasterTrimPattern masterTrimPattern;

        #endregion

        #region Members
        private readonly IEeprom eeprom;
        private readonly II2cSocket i2cSocket;
        private readonly IProcessorActivator activator;
        /// <summary>
        /// Every public operation links its token to this source, and Dispose cancels it.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        private readonly IKeyStore encryptionKeyStore;
        private readonly IAsymmetricKeyStore verificationKeyStore;
        /// <summary>
        /// Set only by UpdateWorkingBank when isAlreadyActivated is false, and used when it is
        /// true.
        /// </summary>
        private Ezairo6200LiveUpdater dspLiveUpdater;
        /// <summary>
        /// Holds the running microphone check; it is empty when none has been started or after
        /// StopMicrophoneCheck.
        /// </summary>
        private Optional<MicrophoneCheck> microphoneCheck = null;
        /// <summary>
        /// Set from the indicator bytes in the constructor and cleared by ClearFactorySetting. It
        /// controls whether reads return data and whether working-bank writes add default DSP
        /// images.
        /// </summary>
        private bool isFactorySetting;
        #endregion
    }
}
