/*
 * Reads and writes a processor's descriptive data in the EEPROM region that starts at 0x8000. The
 * region holds a header followed by blocks for patient, configuration, DCoilT and four slots each
 * of program, ASM configuration, fitting and audiogram data. Reading parses the header first,
 * because it reports which blocks are present and where they lie, and then turns each present
 * block into a data group and finally into domain objects. Writing goes the other way: it builds
 * data groups from a Configuration and Patient, serializes them into the fixed slots in Blocks,
 * builds a header that describes those slots, and writes the header and every non-empty block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts.Audiograms;
using Dradedor.Core.Fitting.Contracts.Configurations;
using Dradedor.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Fitting.HardwareDescriptions;
using Dradedor.Core.Hardware.Contracts.Patients;
using Dradedor.Core.Hardware.Contracts.Processors;
using Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging;
using Dradedor.Core.Hardware.Processors.Asp2.DescriptiveData;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Common.KeyManagement;

namespace Dradedor.Core.Hardware.Processors.Asp2
{
    /// <summary>
    /// Holds no cached data, so every call goes back to the EEPROM. All the data groups it builds
    /// take the verification key store, and the patient group also takes the encryption key store.
    /// </summary>
    internal class Asp2DescriptiveData
    {
        /// <summary>
        /// Number of slots per kind of per-program data. Program numbers 1 to 4 map to slot indexes
        /// 0 to 3 in both directions.
        /// </summary>
        public const int MaxMapCount = 4;

        /// <summary>
        /// Write-side layout, with offsets relative to 0x8000 and sizes that are upper bounds for
        /// each serialized block. Each block starts where the previous one ends, for example 617 +
        /// 3807 = 4424 for Configuration, and the last block ends at 25848 + 415 = 26263. That is
        /// inside the 32768 bytes that Read loads. Reading takes offsets from the parsed header
        /// instead of this table.
        /// </summary>
        internal static readonly IReadOnlyDictionary<(DataGroupType Type, int Index), (int Offset, int Size)> Blocks =
            new Dictionary<(DataGroupType, int), (int, int)>
            {
                { (DataGroupType.Patient, 0), (617, 3807) },
                { (DataGroupType.Configuration, 0), (4424, 676) },
                { (DataGroupType.Program, 0), (5100, 456) },
                { (DataGroupType.Program, 1), (5556, 456) },
                { (DataGroupType.Program, 2), (6012, 456) },
                { (DataGroupType.Program, 3), (6468, 456) },
                { (DataGroupType.Fitting, 0), (6924, 443) },
                { (DataGroupType.Fitting, 1), (7367, 443) },
                { (DataGroupType.Fitting, 2), (7810, 443) },
                { (DataGroupType.Fitting, 3), (8253, 443) },
                { (DataGroupType.AsmConfiguration, 0), (8696, 3153) },
                { (DataGroupType.AsmConfiguration, 1), (11849, 3153) },
                { (DataGroupType.AsmConfiguration, 2), (15002, 3153) },
                { (DataGroupType.AsmConfiguration, 3), (18155, 3153) },
                { (DataGroupType.Audiogram, 0), (21308, 1135) },
                { (DataGroupType.Audiogram, 1), (22443, 1135) },
                { (DataGroupType.Audiogram, 2), (23578, 1135) },
                { (DataGroupType.Audiogram, 3), (24713, 1135) },
                { (DataGroupType.DCoilT, 0), (25848, 415) }
            };

        /// <summary>
        /// The header may use only the 617 bytes in front of the patient block. This depends on
        /// Blocks being declared above it, because static field initializers run in textual order
        /// and the lookup would otherwise hit a null dictionary.
        /// </summary>
        private static readonly int headerMaxSize = Blocks[(DataGroupType.Patient, 0)].Item1;

        private readonly IEeprom eeprom;

        private readonly IKeyStore encryptionKeyStore;

        private readonly IAsymmetricKeyStore verificationKeyStore;

        /// <summary>
        /// Stores the three dependencies without checking them; nothing is read until a public
        /// method is called.
        /// </summary>
        public Asp2DescriptiveData(
            IEeprom eeprom,
            IAsymmetricKeyStore verificationKeyStore,
            IKeyStore encryptionKeyStore)
        {
            this.eeprom = eeprom;
            this.verificationKeyStore = verificationKeyStore;
            this.encryptionKeyStore = encryptionKeyStore;
        }

        /// <summary>
        /// Returns null when the header says the processor is not programmed. Otherwise it returns
        /// the full configuration together with the patient.
        /// </summary>
        public (Configuration, Patient)? Read(
            bool isBilateral,
            ProcessorInformation processorInformation,
            CancellationToken cancellationToken)
        {
            // Loads the whole 32 KiB region in one read, so every block below is sliced from
            // memory with GetBlockImage instead of being read again.
            var image = this.eeprom.Read(0x8000, 32768, cancellationToken);
            return this.CreateConfigurationFromImage(image, isBilateral, processorInformation);
        }

        /// <summary>
        /// Reads only the header and the patient block, which avoids loading the full image. When
        /// the processor is not programmed it returns an Optional built from default(Patient).
        /// </summary>
        public Optional<Patient> ReadPatient(
            ProcessorInformation processorInformation,
            bool isPatientBilateral,
            CancellationToken cancellationToken)
        {
            var headerGroup = HeaderDataGroup.CreateFromImage(
                this.eeprom.Read(0x8000, headerMaxSize, cancellationToken),
                this.verificationKeyStore);

            if (!headerGroup.IsProcessorProgrammed())
            {
                return (Optional<Patient>)default(Patient);
            }

            var patientGroup = PatientDataGroup.CreateFromImage(
                this.ReadBlockImage(headerGroup.PatientDataBlock, cancellationToken),
                this.verificationKeyStore,
                this.encryptionKeyStore);
            // The coil type comes only from whether the header flags a DCoilT block. The block
            // itself is not read here.
            var processorCoilType = headerGroup.IsDCoilTDataPresent() ? ProcessorCoilType.DCOIL_T : ProcessorCoilType.BW_DCOIL;
            var hardware = new HardwareDescription(
                processorInformation.Type,
                processorInformation.SerialNumber.ToString(),
                processorCoilType,
                patientGroup.ImplantType,
                patientGroup.ImplantSerialNumber,
                patientGroup.ElectrodeArrayType);

            return (Optional<Patient>)patientGroup.CreatePatient(isPatientBilateral, hardware);
        }

        /// <summary>
        /// Builds a configuration description for data logging. It returns an Optional of
        /// default(ConfigurationDescription) when the processor is not programmed or when logging
        /// is disabled for it.
        /// </summary>
        public Optional<ConfigurationDescription> ReadForDataLogging(CancellationToken cancellationToken)
        {
            var headerGroup = HeaderDataGroup.CreateFromImage(
                this.eeprom.Read(0x8000, headerMaxSize, cancellationToken),
                this.verificationKeyStore);
                
            if (!headerGroup.IsProcessorProgrammed())
            {
                return (Optional<ConfigurationDescription>)default(ConfigurationDescription);
            }

            var configurationGroup = ConfigurationDataGroup.CreateFromImage(
                this.ReadBlockImage(headerGroup.ConfigurationDataBlock, cancellationToken),
                this.verificationKeyStore);
            // Program and DCoilT blocks are read only after the configuration block confirms that
            // logging is enabled, which saves EEPROM reads in the disabled case.
            if (configurationGroup.IsDataLoggingEnabledForProcessor)
            {
                var programDescriptions = this.ReadProgramDescriptions(headerGroup, cancellationToken);

                // This is null when no DCoilT block is present, and the null is passed on through
                // the Optional cast.
                var DCoilTData = this.ReadDCoilTDataGroup(headerGroup, cancellationToken);

                return (Optional<ConfigurationDescription>)configurationGroup.CreateConfigurationDescriptionForDataLogging(programDescriptions, (Optional<DCoilTDataGroup>)DCoilTData);
            }

            return (Optional<ConfigurationDescription>)default(ConfigurationDescription);
        }

        /// <summary>
        /// Returns descriptions keyed by 1-based program number, and only for slots that qualify.
        /// </summary>
        private IReadOnlyDictionary<int, ProgramDescription> ReadProgramDescriptions(
            HeaderDataGroup header,
            CancellationToken cancellationToken)
        {
            var programDescriptions = new Dictionary<int, ProgramDescription>();

            for (var i = 0; i < MaxMapCount; ++i)
            {
                // Because && binds tighter than ||, a slot qualifies when it has program data, or
                // when the header has no programs at all and the slot has fitting data. For
                // example, with no programs and fitting data only in slot 2, the result is key 3,
                // named "Program 3".
                if (header.IsProgramDataPresent(i) || !header.HasPrograms() && header.IsFittingDataPresent(i))
                {
                    // Reads the ASM block from the header's ASM entry for the same slot. The
                    // description gets a generated name and Guid.Empty as its identity.
                    var asmGroup = AsmConfigurationDataGroup.CreateFromImage(
                        this.ReadBlockImage(header.AsmConfigurationDataBlocks[i], cancellationToken),
                        this.verificationKeyStore);

                    var programNumber = i + 1;
                    programDescriptions.Add(
                        programNumber,
                        asmGroup.CreateProgramDescriptionForDataLogging($"Program {programNumber}", Guid.Empty));
                }
            }

            return programDescriptions;
        }

        /// <summary>
        /// Returns null when the header reports no DCoilT data.
        /// </summary>
        private DCoilTDataGroup ReadDCoilTDataGroup(HeaderDataGroup header, CancellationToken cancellationToken)
        {
            return header.IsDCoilTDataPresent() ? DCoilTDataGroup.CreateFromImage(this.ReadBlockImage(header.DCoilTDataBlock, cancellationToken), this.verificationKeyStore) : null;
        }

        /// <summary>
        /// Images arrive with the header first at offset 0, followed by the 19 block slots.
        /// Zero-length images belong to absent data and are skipped, so those EEPROM areas are left
        /// untouched. For example, program slot 2 is written at 0x8000 + 6012.
        /// </summary>
        public void Write(Configuration configuration, Patient patient, CancellationToken cancellationToken)
        {
            foreach (var image in this.CreateImagesFromConfiguration(configuration, patient))
            {
                if (image.Item2.Length != 0)
                {
                    this.eeprom.WriteSafe(0x8000 + image.Item1, image.Item2, cancellationToken);
                }
            }
        }

        /// <summary>
        /// Parses the in-memory image in a fixed order: header, then patient, configuration,
        /// optional DCoilT, the per-slot groups, and finally the assembled objects.
        /// </summary>
        private (Configuration, Patient)? CreateConfigurationFromImage(
            byte[] image,
            bool isPatientBilateral,
            ProcessorInformation processorInformation)
        {
            var headerGroup = HeaderDataGroup.CreateFromImage(image, this.verificationKeyStore);
            if (!headerGroup.IsProcessorProgrammed())
            {
                return default((Configuration, Patient)?);
            }

            var patientGroup = PatientDataGroup.CreateFromImage(
                this.GetBlockImage(image, headerGroup.PatientDataBlock),
                this.verificationKeyStore,
                this.encryptionKeyStore);
            var configurationGroup = ConfigurationDataGroup.CreateFromImage(
                this.GetBlockImage(image, headerGroup.ConfigurationDataBlock),
                this.verificationKeyStore);
            // Starts with the BW_DCOIL coil type and switches to DCOIL_T only when a DCoilT block
            // is present. The two always change together.
            var processorCoilType = ProcessorCoilType.BW_DCOIL;
            DCoilTDataGroup DCoilTGroup = null;
            if (headerGroup.IsDCoilTDataPresent())
            {
                DCoilTGroup = DCoilTDataGroup.CreateFromImage(this.GetBlockImage(image, headerGroup.DCoilTDataBlock), this.verificationKeyStore);
                processorCoilType = ProcessorCoilType.DCOIL_T;
            }

            var hardware = new HardwareDescription(
                processorInformation.Type,
                processorInformation.SerialNumber.ToString(),
                processorCoilType,
                patientGroup.ImplantType,
                patientGroup.ImplantSerialNumber,
                patientGroup.ElectrodeArrayType);
            // Each array holds one entry per slot, and an entry stays null when the header marks
            // that slot's data as absent.
            var programGroups = new ProgramDataGroup[MaxMapCount];
            var asmGroups = new AsmConfigurationDataGroup[MaxMapCount];
            var fittingGroups = new FittingDataGroup[MaxMapCount];
            var audiogramGroups = new AudiogramDataGroup[MaxMapCount];
            for (var i = 0; i < MaxMapCount; ++i)
            {
                // The fitting group for slot i must exist before the program group for slot i.
                // When the header has no programs, CreateProgramDataGroup derives the program from
                // fittingGroups[i].
                fittingGroups[i] = this.CreateFittingDataGroup(headerGroup, i, image);
                programGroups[i] = this.CreateProgramDataGroup(image, headerGroup, i, fittingGroups, hardware);
                asmGroups[i] = this.CreateAsmConfigurationDataGroup(image, headerGroup, i);
                audiogramGroups[i] = this.CreateAudiogramDataGroup(image, headerGroup, i);
            }

            // The patient is built before the configuration because the configuration takes the
            // patient's identity.
            var patient = patientGroup.CreatePatient(isPatientBilateral, hardware);
            var programs = CreatePrograms(programGroups, asmGroups, fittingGroups, audiogramGroups, hardware);
            var configuration = configurationGroup.CreateConfiguration((Optional<DCoilTDataGroup>)DCoilTGroup, patient.Identity, programs, hardware);
            return (configuration, patient);
        }


        /// <summary>
        /// Returns null when the slot has no audiogram data, and CreatePrograms skips null entries.
        /// </summary>
        private AudiogramDataGroup CreateAudiogramDataGroup(byte[] image, HeaderDataGroup header, int i)
        {
            if (header.IsAudiogramDataPresent(i))
            {
                return AudiogramDataGroup.CreateFromImage(
                    this.GetBlockImage(image, header.AudiogramDataBlocks[i]),
                    this.verificationKeyStore);
            }

            return null;
        }

        /// <summary>
        /// Returns null when the slot has no ASM configuration data.
        /// </summary>
        private AsmConfigurationDataGroup CreateAsmConfigurationDataGroup(byte[] image, HeaderDataGroup header, int i)
        {
            if (header.IsAsmConfigurationDataPresent(i))
            {
                return AsmConfigurationDataGroup.CreateFromImage(
                    this.GetBlockImage(image, header.AsmConfigurationDataBlocks[i]),
                    this.verificationKeyStore);
            }

            return null;
        }

        /// <summary>
        /// Resolves a slot in three cases. A stored program block is parsed. If the header holds no
        /// programs at all, a program is derived from the fitting group of the same slot.
        /// Otherwise, when other slots have programs, the slot stays empty.
        /// </summary>
        private ProgramDataGroup CreateProgramDataGroup(
            byte[] image,
            HeaderDataGroup header,
            int i,
            FittingDataGroup[] fittingDataGroups,
            HardwareDescription hardware)
        {
            if (header.IsProgramDataPresent(i))
            {
                return ProgramDataGroup.CreateFromImage(
                    this.GetBlockImage(image, header.ProgramDataBlocks[i]),
                    this.verificationKeyStore);
            }

            if (!header.HasPrograms())
            {
                // The null-conditional gives null when the slot also has no fitting data.
                return fittingDataGroups[i]?.CreateProgramDataGroup(hardware);
            }

            return null;
        }

        /// <summary>
        /// Returns null when the slot has no fitting data.
        /// </summary>
        private FittingDataGroup CreateFittingDataGroup(HeaderDataGroup header, int i, byte[] image)
        {
            return header.IsFittingDataPresent(i) ? FittingDataGroup.CreateFromImage(this.GetBlockImage(image, header.FittingDataBlocks[i]), this.verificationKeyStore) : null;
        }

        /// <summary>
        /// Returns a separate copy of the block. Buffer.BlockCopy throws ArgumentException if
        /// Offset plus Size runs past the end of the image.
        /// </summary>
        private byte[] GetBlockImage(byte[] fullImage, DataBlockInfo dataBlockInfo)
        {
            var blockImage = new byte[dataBlockInfo.Size];
            Buffer.BlockCopy(fullImage, dataBlockInfo.Offset, blockImage, 0, dataBlockInfo.Size);
            return blockImage;
        }

        /// <summary>
        /// Reads one block straight from the EEPROM. Header offsets are relative to 0x8000, just as
        /// in GetBlockImage.
        /// </summary>
        private byte[] ReadBlockImage(DataBlockInfo dataBlockInfo, CancellationToken cancellationToken)
        {
            return this.eeprom.Read(0x8000 + dataBlockInfo.Offset, dataBlockInfo.Size, cancellationToken);
        }

        /// <summary>
        /// All four lists are indexed by slot and must have at least MaxMapCount entries.
        /// Audiograms and fitting maps are built first so that programs can refer to them by
        /// identity.
        /// </summary>
        private IReadOnlyDictionary<int, Program> CreatePrograms(
            IReadOnlyList<ProgramDataGroup> programData,
            IReadOnlyList<AsmConfigurationDataGroup> asmConfigurationData,
            IReadOnlyList<FittingDataGroup> fittingData,
            IReadOnlyList<AudiogramDataGroup> audiogramData,
            HardwareDescription hardware)
        {
            var audiograms = new Dictionary<Guid, Audiogram>();
            for (var i = 0; i < MaxMapCount; ++i)
            {
                // Several slots can hold the same audiogram identity, and only the first
                // occurrence is turned into an Audiogram.
                if (audiogramData[i] != null && !audiograms.ContainsKey(audiogramData[i].Identity))
                {
                    audiograms[audiogramData[i].Identity] = audiogramData[i].CreateAudiogram();
                }
            }

            var fittingMaps = new Dictionary<Guid, (FittingMap, IndicatorsConfiguration)>();
            for (var i = 0; i < MaxMapCount; ++i)
            {
                // Fitting maps are de-duplicated the same way, first slot wins. Each map receives
                // the audiogram dictionary so that its own audiogram can be looked up by identity.
                if (fittingData[i] != null && !fittingMaps.ContainsKey(fittingData[i].Identity))
                {
                    fittingMaps[fittingData[i].Identity] = (
                        fittingData[i].CreateFittingMap(hardware, audiograms),
                        fittingData[i].CreateIndicatorsConfiguration(hardware));
                }
            }

            var programs = new Dictionary<int, Program>();
            for (var i = 0; i < MaxMapCount; ++i)
            {
                var nr = i + 1;
                if (programData[i] != null)
                {
                    // The program uses the ASM configuration from its own slot.
                    var asm = asmConfigurationData[i].CreateAsmConfiguration(hardware);
                    (FittingMap, IndicatorsConfiguration) fittingMap;
                    // A program looks up its fitting map by identity, not by slot. If the map is
                    // missing, the whole read fails with ArgumentException instead of returning a
                    // partial configuration.
                    if (!fittingMaps.TryGetValue(programData[i].FittingMapIdentity, out fittingMap))
                    {
                        throw new ArgumentException($"Fitting map {programData[i].FittingMapIdentity} is missing in descriptive data, for program #{nr}.");
                    }

                    programs.Add(nr, programData[i].CreateProgram(asm, fittingMap.Item2, fittingMap.Item1, hardware));
                }
            }

            return programs;
        }

        /// <summary>
        /// Returns (offset, bytes) pairs with the header inserted at index 0, followed by all 19
        /// block slots, where absent ones have empty byte arrays.
        /// </summary>
        private IEnumerable<(int, byte[])> CreateImagesFromConfiguration(
            Configuration configuration,
            Patient patient)
        {
            // Create data groups
            var patientData = new PatientDataGroup(patient, this.verificationKeyStore, this.encryptionKeyStore);
            var configurationData = new ConfigurationDataGroup(configuration, this.verificationKeyStore);
            var programData = new ProgramDataGroup[MaxMapCount];
            var asmConfigurationData = new AsmConfigurationDataGroup[MaxMapCount];
            var fittingData = new Dictionary<Guid, FittingDataGroup>(MaxMapCount);
            var audiogramData = new Dictionary<Guid, AudiogramDataGroup>(MaxMapCount);
            foreach (var prog in configuration.Programs)
            {
                // Program keys are 1-based and stored at key - 1. A key outside 1 to 4 throws
                // IndexOutOfRangeException.
                var i = prog.Key;
                programData[i - 1] = new ProgramDataGroup(prog.Value, configuration.LastModifiedBy, configuration.CreationTime, configuration.LastModificationTime, this.verificationKeyStore);
                asmConfigurationData[i - 1] = new AsmConfigurationDataGroup(prog.Value.AsmConfiguration, configuration.LastModifiedBy, configuration.CreationTime, configuration.LastModificationTime, this.verificationKeyStore);

                // Programs that share a fitting map produce a single FittingDataGroup, built with
                // the indicators and hardware description of the first program that uses it.
                var fittingMap = prog.Value.FittingMap;
                if (!fittingData.ContainsKey(fittingMap.Identity))
                {
                    fittingData.Add(fittingMap.Identity, new FittingDataGroup(fittingMap, prog.Value.IndicatorsConfiguration, prog.Value.HardwareDescription, this.verificationKeyStore));
                }

                // Audiograms are de-duplicated by identity in the same way, and a fitting map
                // without an audiogram adds nothing.
                if (fittingMap.Audiogram.HasValue && !audiogramData.ContainsKey(fittingMap.Audiogram.Value.Identity))
                {
                    audiogramData.Add(fittingMap.Audiogram.Value.Identity, new AudiogramDataGroup(fittingMap.Audiogram.Value, this.verificationKeyStore));
                }
            }

            DCoilTDataGroup dCoilTData = null;
            if (configuration.DCoilT.HasValue)
            {
                dCoilTData = new DCoilTDataGroup(configuration.DCoilT.Value, configuration.LastModifiedBy, configuration.CreationTime, configuration.LastModificationTime, this.verificationKeyStore);
            }

            // Fitting and audiogram groups are packed into slots 0 upward in dictionary
            // enumeration order, so their slots are not tied to program numbers. For example, two
            // programs sharing one map fill fitting slot 0 and leave slots 1 to 3 null. More than
            // four distinct groups make CopyTo throw ArgumentException.
            var fmDataGroups = new FittingDataGroup[MaxMapCount];
            fittingData.Values.ToArray().CopyTo(fmDataGroups, 0);
            var audiogramDataGroups = new AudiogramDataGroup[MaxMapCount];
            audiogramData.Values.ToArray().CopyTo(audiogramDataGroups, 0);

            // Generate block images
            var blockImages = this.GenerateBlockImages(patientData, configurationData, programData, asmConfigurationData, fmDataGroups, audiogramDataGroups, dCoilTData);

            // Create header block image
            var headerGroup = new HeaderDataGroup(
                blockImages.Select(b => (b.Item1, b.Item2, b.Item3.Length)).ToArray(),
                configuration.LastModifiedBy,
                DateTime.Now,
                DateTime.Now,
                this.verificationKeyStore);
            var headerImage = headerGroup.GenerateImage();
            // The header must fit in the 617 bytes before the patient block, or it would overwrite
            // patient data.
            if (headerImage.Length > headerMaxSize)
            {
                throw new ArgumentOutOfRangeException(
                    $"Serialized {headerGroup.GetType()} takes {headerImage.Length} bytes, exceeding the maximum size of {headerMaxSize}.");
            }

            // Drops the type and keeps offset and bytes. The header goes first so that it is
            // written before the blocks.
            var images = blockImages.Select(b => (b.Item2, b.Item3)).ToList();
            images.Insert(0, (0, headerImage));
            return images;
        }

        /// <summary>
        /// Always returns 19 entries in a fixed order: patient, configuration, four program, four
        /// ASM, four fitting, four audiogram, then DCoilT. This matches the 19 entries in Blocks.
        /// The arrays must have exactly MaxMapCount entries, because slot index i is looked up in
        /// Blocks.
        /// </summary>
        private IReadOnlyList<(DataGroupType, int, byte[])> GenerateBlockImages(
            PatientDataGroup patientData,
            ConfigurationDataGroup configurationData,
            ProgramDataGroup[] programData,
            AsmConfigurationDataGroup[] asmConfigurationData,
            FittingDataGroup[] fittingData,
            AudiogramDataGroup[] audiogramData,
            DCoilTDataGroup dCoilTData)
        {
            var images = new List<(DataGroupType, int, byte[])>();
            images.Add(this.GenerateBlockImage(DataGroupType.Patient, 0, patientData));
            images.Add(this.GenerateBlockImage(DataGroupType.Configuration, 0, configurationData));
            images.AddRange(programData.Select((block, i) => this.GenerateBlockImage(DataGroupType.Program, i, block)));
            images.AddRange(
                asmConfigurationData.Select(
                    (block, i) => this.GenerateBlockImage(DataGroupType.AsmConfiguration, i, block)));
            images.AddRange(fittingData.Select((block, i) => this.GenerateBlockImage(DataGroupType.Fitting, i, block)));
            images.AddRange(
                audiogramData.Select((block, i) => this.GenerateBlockImage(DataGroupType.Audiogram, i, block)));
            images.Add(this.GenerateBlockImage(DataGroupType.DCoilT, 0, dCoilTData));
            return images;
        }

        /// <summary>
        /// The offset always comes from Blocks, even for an absent group, which gets an empty
        /// image. A serialized group larger than its slot throws ArgumentOutOfRangeException before
        /// anything is written.
        /// </summary>
        private (DataGroupType, int, byte[]) GenerateBlockImage(DataGroupType type, int i, RootDataGroup dataBlock)
        {
            byte[] blockImage;
            if (dataBlock != null)
            {
                blockImage = dataBlock.GenerateImage();
                if (blockImage.Length > Blocks[(type, i)].Item2)
                {
                    throw new ArgumentOutOfRangeException(
                        $"Serialized {type} takes {blockImage.Length} bytes, exceeding the maximum size of {Blocks[(type, i)].Item2}.");
                }
            }
            else
            {
                blockImage = new byte[0];
            }

            return (type, Blocks[(type, i)].Item1, blockImage);
        }
    }
}
