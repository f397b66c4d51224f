using System;
using Dradedor.Legacy.SignalProcessing.Asp2.Utility;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>Maplaw's MetaData.</summary>
    public class MaplawMetadata
    {
        /// <summary>
        /// Every one of the 12 channels starts with a pulse phase duration of 8.
        /// </summary>
        public MaplawMetadata()
        {
            for (int ch = 0; ch < 12; ch++)
            {
                // The other per-channel maplaw arrays are left at zero by default.
                PulsePhaseDuration[ch] = 8;
            }
        }

        /// <summary>Original name: cmss</summary>
        public MaplawCompressionMode CompressionMode { get; set; } = MaplawCompressionMode.ChannelSpecific;

        /// <summary>Range: -128~127</summary>
        /// <summary>Original name: aid_map_lookuptable</summary>
        public byte[] LookupTable { get; } = new byte[128];

        /// <summary>Original name: map_l358</summary>
        public MapMaplawOperationMode OperationMode { get; set; } = MapMaplawOperationMode.Preemphasis;

        /// <summary>Range: 0~400</summary>
        /// <summary>Original name: maplawMaximumSection1</summary>
        public double[] MaplawMaximumSection1 { get; } = new double[12];

        /// <summary>Range: 1~32</summary>
        /// <summary>Original name: maplawMaximumSection2</summary>
        public double[] MaplawMaximumSection2 { get; } = new double[12];

        /// <summary>Range: 0.001~5</summary>
        /// <summary>Original name: maplawMaximumSection3</summary>
        public double[] MaplawMaximumSection3 { get; } = new double[12];

        /// <summary>Range: 0.001~5</summary>
        /// <summary>Original name: maplawMaximumSection4</summary>
        public double[] MaplawMaximumSection4 { get; } = new double[12];

        /// <summary>Range: 0~5</summary>
        /// <summary>Original name: maplawOutputIncrementSection2</summary>
        public double[] MaplawOutputIncrementSection2 { get; } = new double[12];

        /// <summary>Range: 0~5</summary>
        /// <summary>Original name: maplawOutputIncrementSection4</summary>
        public double[] MaplawOutputIncrementSection4 { get; } = new double[12];

        /// <summary>Range: 1~15</summary>
        /// <summary>Original name: maplawCompressionFactorSection2</summary>
        public uint[] MaplawCompressionFactorSection2 { get; set; } = new uint[12];

        /// <summary>Range: 1~15</summary>
        /// <summary>Original name: maplawCompressionFactorSection4</summary>
        public uint[] MaplawCompressionFactorSection4 { get; set; } = new uint[12];

        /// <summary>Range: 0~100</summary>
        /// <summary>Original name: VolumeDefault</summary>
        public uint VolumeDefault { get; set; } = 75;

        /// <summary>Range: 0~100</summary>
        /// <summary>Original name: VolumeMaximum</summary>
        public uint VolumeMaximum { get; set; } = 100;

        /// <summary>Range: 0~100</summary>
        /// <summary>Original name: VolumeMinimum</summary>
        public uint VolumeMinimum { get; set; } = 0;

        /// <summary>Original name: cvoc</summary>
        public MapVolumeOperationMode VolumeOperationMode { get; set; } = MapVolumeOperationMode.IBK;

        /// <summary>Original name: aidMap_MCL_dB</summary>
        public double[] AmplitudeMcl { get; } = new double[12];

        /// <summary>Original name: aidMap_IBK_dB</summary>
        public double[] AmplitudeThr { get; } = new double[12];

        /// <summary>
        /// This holds one pulse phase duration for each of the 12 channels, set to 8 by the
        /// constructor.
        /// </summary>
        public double[] PulsePhaseDuration { get; } = new double[12];

        /// <summary>Original name: Up_CoIL_targethl</summary>
        public uint TargetHL { get; set; } = 25;

        /// <summary>Original name: Up_CoIL_envampl</summary>
        public uint ExpectedAmbientLevel { get; set; } = 37;

        /// <summary>Original name: Up_CoIL_preampl</summary>
        public uint PreAmplification { get; set; } = 133;

        /// <summary>Original name: beep_con</summary>
        public bool BeepConfirmation { get; set; } = true;

        /// <summary>Original name: beep_warn</summary>
        public bool BeepWarning { get; set; } = true;

        /// <summary>Original name: beep_powr</summary>
        public uint BeepVolume { get; set; } = 1;

        /// <summary>Original name: led_sne1</summary>
        public bool LedSignalProgramChange { get; set; } = true;

        /// <summary>Original name: LightEmitingDiode_signal_processor_On</summary>
        public bool LedSignalProcessorOn { get; set; } = true;

        /// <summary>Original name: led_sne2</summary>
        public bool LedSignalConfirmation { get; set; } = true;

        /// <summary>Original name: led_sne3</summary>
        public bool LedSignalWarning { get; set; } = true;

        /// <summary>Original name: LightEmitingDiode_signal_batteryEmpty</summary>
        public bool LedSignalBatteryEmpty { get; set; } = true;

        /// <summary>Original name: microphone_monitor</summary>
        public bool MicrophoneMonitor { get; set; } = true;
    }
}
