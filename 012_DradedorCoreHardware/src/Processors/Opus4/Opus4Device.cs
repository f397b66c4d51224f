using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.ParameterSets;
using System;

namespace Dradedor.Core.Hardware.Processors.Opus4
{
    /// <summary>
    /// A device image binary stream representation of the Opus4 device.
    /// </summary>
    public class Opus4Device
    {
        /// <summary>
        /// Assembles the ASIC program bank image.
        /// </summary>
        /// <param name="metadata">The metadata.</param>
        /// <returns></returns>
        public byte[] AssembleAsicProgramBankImage(ProgramBankMetadata metadata)
        {
            return new ProgramBankParameterSet(metadata).CreateImage(true);
        }

        /// <summary>
        /// Assembles the ASIC system bank image.
        /// </summary>
        /// <param name="metadata">The metadata.</param>
        /// <returns></returns>
        public byte[] AssembleAsicSystemBankImage(SystemBankMetadata metadata)
        {
            return new SystemBankParameterSet(metadata).CreateImage(true);
        }

        /// <summary>
        /// Assembles the DSP system bank image.
        /// </summary>
        /// <param name="metadata">The metadata.</param>
        /// <returns></returns>
        public byte[] AssembleDspSystemBankImage(DspSystemBankMetadata metadata)
        { 
            return new DspSystemBankParameterSet(metadata).CreateImage(true);
        }

        /// <summary>
        /// Assembles the DSP setting working bank image.
        /// </summary>
        /// <param name="dspSettingMetadata">The DSP setting metadata.</param>
        /// <param name="dspSystemBankMetadata">The DSP system metadata.</param>
        /// <param name="programBankMetadata">The program metadata.</param>
        /// <returns></returns>
        public byte[] AssembleDspSettingWorkingBankImage(DspSettingMetadata dspSettingMetadata, DspSystemBankMetadata dspSystemBankMetadata,
            ProgramBankMetadata programBankMetadata)
        {
            return new DspSettingParameterSet(0, dspSettingMetadata, dspSystemBankMetadata, programBankMetadata).CreateImage(true);
        }

        /// <summary>
        /// Assembles all banks of the DSP setting image.
        /// </summary>
        /// <param name="dspSettingMetadata">The DSP setting metadata.</param>
        /// <param name="dspSystemBankMetadata">The DSP system metadata.</param>
        /// <param name="programBankMetadata">The program metadata.</param>
        /// <returns></returns>
        public byte[] AssembleDspSettingAllBanksImage(DspSettingMetadata[] dspSettingMetadata, DspSystemBankMetadata dspSystemBankMetadata,
            ProgramBankMetadata[] programBankMetadata)
        {
            var tbHeader = new DspSettingTableHeader();
            tbHeader.DataType.Set(0x01);
            // Payload tables: 1 backup, 4 work banks and 4 x 5 scene banks, 25 in all.
            tbHeader.NumberOfPayloadTables.Set(1 /*Backup*/ + 4 /*Work*/ + 4 * 5 /*Scene*/);
            var tbHeaderImage = tbHeader.CreateImage(true);

            var sc = new DspSettingParameterSet[/*Backup*/ 1 + /*Work*/ 4 + /*Scene*/ 4 * 5];

            // Slots 1 to 4 are the work banks. The scene banks of work bank i start at i * 5, so
            // bank 1 fills 5 to 9 and bank 4 fills 20 to 24.
            for (var i = 1; i <= 4; i++)
            {
                sc[i] = new DspSettingParameterSet(i, dspSettingMetadata[i], dspSystemBankMetadata, programBankMetadata[i]);
                var j = i * 5;
                foreach (var scene in new[]
                    { ScSceneType.Background, ScSceneType.Music, ScSceneType.Speaker, ScSceneType.SpeechPlusNoise, ScSceneType.Reserved })
                {
                    // Each scene bank is built from the matching work bank, so that work bank must
                    // be created first.
                    sc[j++] = new DspSettingParameterSet(dspSettingMetadata[i].SignalClassification, sc[i], scene);
                }
            }

            // The backup bank is built from index 0 of both arrays, so each array needs at least 5
            // entries.
            var bu = AssembleDspSettingWorkingBankImage(dspSettingMetadata[0], dspSystemBankMetadata, programBankMetadata[0]);
            var buLen = bu.Length;

            // The buffer size assumes every bank image has the backup bank's length; a longer
            // scene or work image would overrun the buffer.
            var finalBin = new byte[tbHeaderImage.Length + (1 + 4 + 5 * 4) * buLen];
            Array.Copy(tbHeaderImage, finalBin, tbHeaderImage.Length);
            var offset = tbHeaderImage.Length;
            Array.Copy(bu, 0, finalBin, offset, bu.Length);
            offset += bu.Length;

            // Banks are written in index order after the header and backup bank: work banks 1 to
            // 4, then the scene banks.
            for (var i = 1; i < (1 + 4 + 5 * 4); ++i)
            {
                var scImage = sc[i].CreateImage(true);
                Array.Copy(scImage, 0, finalBin, offset, scImage.Length);
                offset += scImage.Length;
            }

            return finalBin;
        }

        /// <summary>
        /// Disassembles the ASIC system bank.
        /// </summary>
        /// <param name="image">The image.</param>
        public SystemBankMetadata DisassembleAsicSystemBankImage(byte[] image)
        {
            return new SystemBankMetadata(new SystemBankParameterSet(image));
        }
    }
}
