/*
 * Holds acoustic and mechanical stimulation settings with their defaults: nine compressor sets, a
 * 32-entry maximum output table, nine selector entries and three-entry noise reduction tables. The
 * array properties are get-only, so their references and lengths stay fixed while their elements
 * stay writable. The constructor fills every array before the instance is returned.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class DspSettingAcousticMechanicalStimulationMetadata
    {
        /// <summary>
        /// Holds one compressor's timing, thresholds, ratios and gain. Because it is a class, each
        /// Compressor entry is a reference that callers edit in place.
        /// </summary>
        public class CompressorSet
        {
            #region Properties

            public double AttackTime_ms { get; set; }
            public double CompressionRatio { get; set; }
            public double CompressionThreshold_dBSPL { get; set; }
            public double ExpansionRatio { get; set; }
            public double ExpansionThreshold_dBSPL { get; set; }
            public double MaximumGain_dB { get; set; }
            public double ReleaseTime_ms { get; set; }

            #endregion Properties
        }

        #region Properties

        /// <summary>
        /// Holds nine entries whose defaults lie between 0 and 2, which is the index range of the
        /// three-element NoiseReductionAms arrays below.
        /// </summary>
        public int[] Ams_Nr_sel { get; } = new int[9];

        public bool AcousticStimulationOperationMode { get; set; } = false;

        public bool CompressorOperationMode { get; set; } = true;

        public CompressorSet[] Compressor { get; } = new CompressorSet[9];

        public double EasCiDelay_ms { get; set; } = 1.9;

        public double EmsCiDelay_ms { get; set; } = 0;

        public double EmsMsDelay_ms { get; set; } = 0;

        public bool FeedbackManagerOperationMode { get; set; } = false;

        public int InputCalibrationTable { get; set; } = 0;

        public double[] MaximumAllowedOutpow_dBSPL { get; } = new double[32];

        public bool NoiseReduction_add_ASIC_AGC_Compensation_SNRMax { get; set; } = true;

        public double NoiseReduction_add_to_AMS_SNR_MAX { get; set; } = 5;

        public double[] NoiseReductionAmsGainMin { get; } = new double[3];

        public double[] NoiseReductionAmsSNRMax { get; } = new double[3];

        public double[] NoiseReductionAmsSNRMin { get; } = new double[3];

        public bool NoiseReduction_set_Ams_sel_manually { get; set; } = false;

        public bool NoiseReduction_set_NR_Parameters_manually { get; set; } = false;

        public AmsNrOperationMode NoiseReductionOperationMode { get; set; } = AmsNrOperationMode.Off;

        public int OutputCalibrationTable { get; set; } = 0;

        public bool Volume_at_input { get; set; } = false;

        public double VolMin_Ams { get; set; } = 0;

        public double VolStart_Ams { get; set; } = 0;

        public double VolMax_Ams { get; set; } = 0;

        #endregion Properties

        #region Constructors

        public DspSettingAcousticMechanicalStimulationMetadata()
        {
            // Each of the nine slots gets its own instance, so editing one compressor leaves the
            // others unchanged. ExpansionRatio evaluates to 0.25, and CompressionRatio is 1 with 0
            // dB maximum gain.
            for (int i = 0; i < Compressor.Length; i++)
            {
                Compressor[i] = new CompressorSet()
                {
                    AttackTime_ms = 10,
                    ReleaseTime_ms = 400,
                    ExpansionThreshold_dBSPL = 40,
                    ExpansionRatio = 1.0 / 4.0,
                    CompressionThreshold_dBSPL = 40,
                    CompressionRatio = 1,
                    MaximumGain_dB = 0
                };
            }

            // The fixed bound 32 matches the array length, and every entry starts at 118.
            for (int i = 0; i < 32; i++)
            {
                MaximumAllowedOutpow_dBSPL[i] = 118;
            }

            // Default grouping: entries 0 to 3 hold 0, entries 4 to 6 hold 1, and entries 7 and 8
            // hold 2.
            Ams_Nr_sel[0] = 0;
            Ams_Nr_sel[1] = 0;
            Ams_Nr_sel[2] = 0;
            Ams_Nr_sel[3] = 0;
            Ams_Nr_sel[4] = 1;
            Ams_Nr_sel[5] = 1;
            Ams_Nr_sel[6] = 1;
            Ams_Nr_sel[7] = 2;
            Ams_Nr_sel[8] = 2;

            // Defaults per index: entry 0 has an SNR minimum of -13 and a maximum of 2, entries 1
            // and 2 have -12 and 1, and every entry has a minimum gain of -16.
            NoiseReductionAmsSNRMin[0] = -13;
            NoiseReductionAmsSNRMin[1] = -12;
            NoiseReductionAmsSNRMin[2] = -12;
            NoiseReductionAmsSNRMax[0] = 2;
            NoiseReductionAmsSNRMax[1] = 1;
            NoiseReductionAmsSNRMax[2] = 1;
            NoiseReductionAmsGainMin[0] = -16;
            NoiseReductionAmsGainMin[1] = -16;
            NoiseReductionAmsGainMin[2] = -16;
        }

        #endregion Constructors
    }
}
