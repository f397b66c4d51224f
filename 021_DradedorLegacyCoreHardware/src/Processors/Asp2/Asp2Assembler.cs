using System;
using Dradedor.Legacy.Core.Hardware.Processors.Asp2;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;
using Image = Dradedor.Legacy.Core.Hardware.Contracts.Processors.Image;

namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2
{
    /// <summary>
    /// Provides snapshot creation, restore and backup capabilities for ASIC banks implemented on an ASP2 processor.
    /// </summary>
    public static class Asp2Assembler
    {
        /// <summary>
        /// Assemble ASIC program bank image.
        /// </summary>
        /// <param name="metadata">Program bank metadata.</param>
        /// <returns>ASIC program bank image.</returns>
        public static byte[] AssembleAsicProgramBankImage(ProgramBankMetadata metadata)
        {
            // Every assembler passes true to CreateImage, so all images in this class are built
            // the same way.
            return new ProgramBankParameterSet(metadata).CreateImage(true);
        }

        /// <summary>
        /// Assemble ASIC system bank image.
        /// </summary>
        /// <param name="metadata">System bank metadata.</param>
        /// <returns>ASIC system bank image.</returns>
        public static byte[] AssembleAsicSystemBankImage(SystemBankMetadata metadata)
        {
            return new SystemBankParameterSet(metadata).CreateImage(true);
        }

        /// <summary>
        /// Disassemble ASIC system bank image.
        /// </summary>
        /// <param name="image">ASIC system bank image.</param>
        /// <returns>System bank metadata.</returns>
        public static SystemBankMetadata DisassembleAsicSystemBankImage(byte[] image)
        {
            // The reverse of AssembleAsicSystemBankImage: it parses the image into a parameter
            // set, then into metadata.
            return new SystemBankMetadata(new SystemBankParameterSet(image));
        }

        /// <summary>
        /// Assemble the DSP system bank image.
        /// </summary>
        /// <param name="metadata">DSP system bank metadata.</param>
        /// <returns>DSP system bank image.</returns>
        public static byte[] AssembleDspSystemBankImage(DspSystemBankMetadata metadata)
        {
            return new DspSystemBankParameterSet(metadata).CreateImage(true);
        }

        /// <summary>
        /// Assembles the header of the DSP setting.
        /// </summary>
        /// <returns>DSP setting header image.</returns>
        public static byte[] AssembleDspSettingHeader()
        {
            // The header is built only from fixed values; nothing from the caller goes into it.
            var parameterSet = (new DspSettingTableHeader());

            // Constant values that are known.
            parameterSet.DataType.Set(1);
            // This count is fixed and does not depend on how many settings are assembled.
            parameterSet.NumberOfPayloadTables.Set(25);

            return parameterSet.CreateImage(true);
        }

        /// <summary>
        /// Assembles the working bank image of the DSP setting.
        /// </summary>
        /// <param name="dspSettingMetadata">DSP setting metadata.</param>
        /// <param name="dspSystemBankMetadata">DSP system bank metadata.</param>
        /// <param name="programBankMetadata">Program bank metadata.</param>
        /// <returns>DSP setting working bank image.</returns>
        public static byte[] AssembleDspSettingWorkingBankImage(DspSettingMetadata dspSettingMetadata, DspSystemBankMetadata dspSystemBankMetadata, ProgramBankMetadata programBankMetadata)
        {
            // Setting number 0 builds the working bank. AssembleDspSettingImages rejects 0 and
            // accepts only settings 1 to 4.
            return new DspSettingParameterSet(0, dspSettingMetadata, dspSystemBankMetadata, programBankMetadata).CreateImage(true);
        }

        /// <summary>
        /// Assembles the bank for the setting as well as the working bank for the specific setting
        /// </summary>
        /// <param name="i">Number of the setting</param>
        /// <param name="dspSetting">DSP setting metadata.</param>
        /// <param name="dspSystemBank">DSP system bank metadata.</param>
        /// <param name="programBank">Program bank metadata.</param>
        /// <returns>The setting bank image and the working bank image.</returns>
        public static (Image setting, Image workingBank) AssembleDspSettingImages(int i, DspSettingMetadata dspSetting, DspSystemBankMetadata dspSystemBank, ProgramBankMetadata programBank)
        {
            // Only settings 1 to 4 are valid. For example, 0 or 5 throws before anything is
            // assembled.
            if (i <= 0 || i > 4) throw new ArgumentOutOfRangeException(nameof(i), "Unexpected DSP setting number!");

            var parameterSet = new DspSettingParameterSet(i, dspSetting, dspSystemBank, programBank);
            // Each setting is placed 671 bytes after the previous one from base 108550. For
            // example, i = 1 gives 109221 and i = 4 gives 111234.
            var settingBank = new Image(108550 + (671 * (i)), parameterSet.CreateImage(true));

            // The buffer size is fixed at 3355 bytes, which is five times 671, one block for each
            // of the five scene types below. BlockCopy throws if the scene images add up to more
            // than this.
            var actualWorkingBank = new byte[3355];
            // The order of this list sets the order of the scene blocks in the working bank image.
            var activeSceneTypes = new[]
            {
                ScSceneType.Quiet,
                ScSceneType.Speech,
                ScSceneType.SpeechInNoise,
                ScSceneType.Noise,
                ScSceneType.Music
            };

            var actualWorkingBankCount = 0;
            foreach (var sceneType in activeSceneTypes)
            {
                // Each scene image is derived from the setting's parameter set and placed right
                // after the one before it.
                var wbMono = new DspSettingParameterSet(dspSetting.SignalClassification, parameterSet, sceneType).CreateImage(true);
                System.Buffer.BlockCopy(wbMono, 0, actualWorkingBank, actualWorkingBankCount, wbMono.Length);
                actualWorkingBankCount += wbMono.Length;
            }

            // The working banks follow one another in blocks of the buffer's size from 108550,
            // so i = 1 starts at 111905, after the four setting banks.
            var workingBank = new Image(108550 + (actualWorkingBank.Length * (i)), actualWorkingBank);

            return (settingBank, workingBank);
        }
    }
}
