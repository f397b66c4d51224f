/*
 * Converts ASP2 metadata into EEPROM images, each an Image pairing a start address with the bytes
 * a parameter set's CreateImage produces, and turns a System Bank image back into metadata. Each
 * builder wraps metadata (or raw bytes, when disassembling) in a parameter set, then chooses an
 * address from EepromConstants, SegmentSwitchableSetting or a fixed number. The default builders
 * combine the single-image methods into ordered lists that cover the ASIC program banks, the DSP
 * area and the data-logging area. The class holds no state, so its methods can be called in any
 * order.
 */
using System;
using System.Collections.Generic;
using Dradedor.Core.Hardware.Contracts.Processors;
using Dradedor.Core.Hardware.Contracts.Processors.Asp2;
using Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging;
using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.ParameterSets;

namespace Dradedor.Core.Hardware.Processors.Asp2
{
    /// <summary>
    /// A collection of methods for converting between ASP2 parameter set frames
    /// and metadata objects.
    /// </summary>
    internal static class Asp2Assembler
    {
        #region ASIC Program Bank

        /// <summary>
        /// Builds an EEPROM image for an ASIC Program Bank
        /// </summary>
        /// <param name="i">The address index</param>
        /// <param name="metadata">The ASIC Program Bank metadata</param>
        /// <returns>An EEPROM image</returns>
        public static Image AssembleAsicProgramBankImage(int i, ProgramBankMetadata metadata)
        {
            // There is no bounds check here, so i must be a valid index into
            // EepromConstants.AsicProgramBankAddresses or the indexing at the return throws.
            var bank = new ProgramBankParameterSet(metadata);
            var image = bank.CreateImage();
            
            return new Image(EepromConstants.AsicProgramBankAddresses[i], image);
        }

        /// <summary>
        /// Builds a collection of default EEPROM images for all ASIC Program Banks
        /// </summary>
        /// <returns>An array of ASIC Program Bank EEPROM images</returns>
        public static IReadOnlyList<Image> AssembleDefaultAsicProgramBankImages()
        {
            // One default image is built once, and the same array reference is handed to every
            // Image in the loop.
            var bank = new ProgramBankParameterSet(new ProgramBankMetadata());
            var image = bank.CreateImage();
            
            var images = new List<Image>();
            // Indices 0 to 4 are used, so AsicProgramBankAddresses must hold at least five
            // entries.
            for (var i = 0; i < 5; i++)
            {
                images.Add(new Image(EepromConstants.AsicProgramBankAddresses[i], image));
            }
            
            return images;
        }

        #endregion

        #region ASIC System Bank

        /// <summary>
        /// Builds a EEPROM image for the ASIC System Bank
        /// </summary>
        /// <param name="metadata">The ASIC System metadata</param>
        /// <returns>An EEPROM image</returns>
        public static Image AssembleAsicSystemBankImage(SystemBankMetadata metadata)
        {
            var bank = new SystemBankParameterSet(metadata);
            var image = bank.CreateImage();

            // Unlike the program banks, the system bank image always goes to this one fixed
            // address.
            return new Image(15552, image);
        }

        /// <summary>
        /// Converts an EEPROM image for an ASIC System Bank into metadata
        /// </summary>
        /// <param name="image">The EEPROM image</param>
        /// <returns>The metadata</returns>
        public static SystemBankMetadata DisassembleAsicSystemBankImage(byte[] image)
        {
            // Reverses AssembleAsicSystemBankImage: the parameter set is built from the raw bytes
            // and the metadata is then read from it.
            var bank = new SystemBankParameterSet(image);
            return new SystemBankMetadata(bank);
        }

        #endregion

        #region Dsp System Bank

        /// <summary>
        /// Builds a EEPROM image for the Dsp System Bank
        /// </summary>
        /// <param name="metadata">The Dsp System metadata</param>
        /// <returns>An EEPROM image</returns>
        public static Image AssembleDspSystemBankImage(DspSystemBankMetadata metadata)
        {
            var bank = new DspSystemBankParameterSet(metadata);
            var image = bank.CreateImage();

            return new Image(125696, image);
        }

        #endregion

        #region Dsp Setting

        /// <summary>
        /// Builds the table header with data type 0x01 and a payload table count of 25, placed at
        /// EepromConstants.DspSettingTablesAddress.
        /// </summary>
        public static Image AssembleDspSettingHeader()
        {
            var header = new DspSettingTableHeader();
            header.DataType.Set(0x01);
            header.NumberOfPayloadTables.Set(25);

            return new Image(EepromConstants.DspSettingTablesAddress, header.CreateImage());
        }

        /// <summary>
        /// Images come out in a fixed order: DSP System Bank, setting header, setting 0's working
        /// bank only when withSetting0 is true, then a metadata/scenes pair for each setting from 1
        /// to 4.
        /// </summary>
        public static IReadOnlyList<Image> AssembleDefaultDspImages(
            DspSystemBankMetadata dspSystemBank,
            bool withSetting0)
        {
            // Default program and setting metadata are created once and shared by every setting
            // built below.
            var program = new ProgramBankMetadata();
            var setting = new DspSettingMetadata();

            var images = new List<Image>
            {
                AssembleDspSystemBankImage(dspSystemBank),
                AssembleDspSettingHeader()
            };

            if (withSetting0)
            {
                images.Add(AssembleDspSettingWorkingBankImage(setting, dspSystemBank, program));
            }

            // Starts at 1 because setting 0 is the working bank, and stops at 4, matching the
            // range AssembleDspSettingImages accepts.
            for (var i = 1; i < 5; i++)
            {
                var (metadataImage, scenesImage) = AssembleDspSettingImages(i, setting, dspSystemBank, program);
                images.Add(metadataImage);
                images.Add(scenesImage);
            }

            return images;
        }

        public static Image AssembleDspSettingWorkingBankImage(
            DspSettingMetadata dspSettingMetadata,
            DspSystemBankMetadata dspSystemBankMetadata,
            ProgramBankMetadata programBankMetadata)
        {
            var dspSetting = new DspSettingParameterSet(
                0,
                dspSettingMetadata,
                dspSystemBankMetadata,
                programBankMetadata);

            // Setting 0 sits at the base address 108550, which AssembleDspSettingImages also uses
            // as the origin for its offsets.
            return new Image(108550, dspSetting.CreateImage());
        }

        public static (Image metadata, Image scenes) AssembleDspSettingImages(
            int i,
            DspSettingMetadata dspSetting,
            DspSystemBankMetadata dspSystemBank,
            ProgramBankMetadata programBank)
        {
            // Only settings 1 to 4 are accepted here; setting 0 must go through
            // AssembleDspSettingWorkingBankImage.
            if (i <= 0 || i > 4) throw new ArgumentOutOfRangeException(nameof(i), "Unexpected DSP setting number!");

            var dspSettingMetadata = new DspSettingParameterSet(i, dspSetting, dspSystemBank, programBank);
            // The metadata table for setting i starts i tables past the base; for i = 2 that is
            // 108550 + 2 * DspSettingTableSize.
            var metadataImage = new Image(
                108550 + i * EepromConstants.DspSettingTableSize,
                dspSettingMetadata.CreateImage());

            var sceneTypes = new[]
            {
                ScSceneType.NonMoving,
                ScSceneType.CommonMoving,
                ScSceneType.CommonMovingCar,
                ScSceneType.LocalNoise,
                ScSceneType.Tv
            };


            // Room for exactly five tables. A scene image longer than DspSettingTableSize makes
            // Buffer.BlockCopy throw, while a shorter one leaves zero bytes at the end of the
            // block.
            var scenesBlock = new byte[sceneTypes.Length * EepromConstants.DspSettingTableSize];
            var index = 0;

            foreach (var sceneType in sceneTypes)
            {
                // Each scene parameter set is derived from the setting's SignalClassification and
                // the setting parameter set built above, so scene tables follow the setting's
                // values; scenes are packed in the order of sceneTypes.
                var dspSettingSceneMetadata = new DspSettingParameterSet(
                    dspSetting.SignalClassification,
                    dspSettingMetadata,
                    sceneType);

                var data = dspSettingSceneMetadata.CreateImage();
                Buffer.BlockCopy(data, 0, scenesBlock, index, data.Length);
                index += data.Length;
            }

            // The scene block for setting i begins 5 * i tables past the base; for i = 1 that is
            // 108550 + 5 * DspSettingTableSize, and for i = 2 it is 108550 + 10 *
            // DspSettingTableSize.
            var startAddress = 108550 + i * 5 * EepromConstants.DspSettingTableSize;
            var scenesImage = new Image(startAddress, scenesBlock);

            return (metadataImage, scenesImage);
        }

        #endregion

        #region Data Logging

        public static IReadOnlyList<Image> AssembleDefaultDataLoggingImages()
        {
            var images = new List<Image>();

            // The always-on logging defaults are written twice, at 127744 and 128000, both from
            // one shared byte array.
            var dataLoggingAlways = new DataLoggingAlwaysParameterSet();
            var dataLoggingAlwaysImage = dataLoggingAlways.CreateImage();
            images.Add(new Image(127744, dataLoggingAlwaysImage));
            images.Add(new Image(128000, dataLoggingAlwaysImage));

            // The switchable logging defaults are likewise written to two addresses, 127488 and
            // 127616, from one array.
            var dataLoggingSwitchable = new DataLoggingSwitchableParameterSet();
            var dataLoggingSwitchableImage = dataLoggingSwitchable.CreateImage();
            images.Add(new Image(127488, dataLoggingSwitchableImage));
            images.Add(new Image(127616, dataLoggingSwitchableImage));

            // One default setting image per primary segment, also copied to the mirror segment
            // with the same index, so MirrorSegmentAddresses needs at least as many entries as
            // PrimarySegmentAddresses.
            for (var dataLog = 0; dataLog < SegmentSwitchableSetting.PrimarySegmentAddresses.Count; dataLog++)
            {
                var dataLoggingSwitchableSetting = new DataLoggingSwitchableSettingParameterSet();
                var dataLoggingSwitchableSettingImage = dataLoggingSwitchableSetting.CreateImage();
                images.Add(new Image(SegmentSwitchableSetting.PrimarySegmentAddresses[dataLog], dataLoggingSwitchableSettingImage));
                images.Add(new Image(SegmentSwitchableSetting.MirrorSegmentAddresses[dataLog], dataLoggingSwitchableSettingImage));
            }
            
            // The data-logging system EEPROM block is added last, at the fixed address 130992.
            var dataLogginSystemEeprom = new DataLoggingSystemEepromParameterSet();
            images.Add(new Image(130992, dataLogginSystemEeprom.CreateImage()));

            return images;
        }

        #endregion
    }
}
