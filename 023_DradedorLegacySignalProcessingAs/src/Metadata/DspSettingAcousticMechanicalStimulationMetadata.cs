namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Metadata for DSPSetting's AcousticMechanicalStimulation.
    /// </summary>
    public class DspSettingAcousticMechanicalStimulationMetadata
    {
        /// <summary>Original name: Transient[0..8].AttackTime_ms</summary>
        public class CompressorSet
        {
            /// <summary>
            /// These are one compressor band's dynamics settings: attack and release times,
            /// expansion and compression knees and ratios, and the gain cap.
            /// </summary>
            public double AttackTime_ms { get; set; }
            public double ReleaseTime_ms { get; set; }
            public double ExpansionThreshold_dBSPL { get; set; }
            public double ExpansionRatio { get; set; }
            public double CompressionThreshold_dBSPL { get; set; }
            public double CompressionRatio { get; set; }
            public double MaximumGain_dB { get; set; }
        }

        public DspSettingAcousticMechanicalStimulationMetadata()
        {
            // All 9 bands start with the same neutral set: a compression ratio of 1 and a maximum
            // gain of 0 dB.
            for (int i = 0; i < Compressor.Length; i++)
            {
                Compressor[i] = new CompressorSet()
                {
                    // Using FIX_CONFIG_DYN_1 _8 (default configuration) below.
                    // To override those values one can set them explicitly
                    // after instantiating DspSettingAcousticMechanicalStimulationMetadata.

                    AttackTime_ms = 10,
                    ReleaseTime_ms = 400,
                    ExpansionThreshold_dBSPL = 40,
                    ExpansionRatio = 0.25,
                    CompressionThreshold_dBSPL = 40,
                    CompressionRatio = 1,
                    MaximumGain_dB = 0
                };
            }

            // All 32 output limits start at 118 dB SPL.
            for (int i = 0; i < MaximumAllowedOutpow_dBSPL.Length; i++)
                MaximumAllowedOutpow_dBSPL[i] = 118;

            // Ams_Nr_sel, NoiseReductionAmsSNRMin, NoiseReductionAmsSNRMax and NoiseReductionAmsGainMin are a replacement for the constant in DSP
            // 1 from 0 - 3
            Ams_Nr_sel[0] = 0;
            // The band-to-selector mapping is 0 for bands 0..3, 1 for bands 4..6 and 2 for bands
            // 7..8. The three entries of the SNR and gain-min arrays below line up with these
            // selector groups.
            Ams_Nr_sel[1] = 0;
            Ams_Nr_sel[2] = 0;
            Ams_Nr_sel[3] = 0;

            // 2 from 4 - 6
            Ams_Nr_sel[4] = 1;
            Ams_Nr_sel[5] = 1;
            Ams_Nr_sel[6] = 1;

            // 3 from 7 - 8
            Ams_Nr_sel[7] = 2;
            Ams_Nr_sel[8] = 2;

            // Each of the three SNR-min, SNR-max and gain-min arrays has one value per selector
            // group, and each value stays within -20..+20 dB.
            NoiseReductionAmsSNRMin[0] = -13;
            NoiseReductionAmsSNRMin[1] = -12;
            NoiseReductionAmsSNRMin[2] = -12;

            NoiseReductionAmsSNRMax[0] = +2;
            NoiseReductionAmsSNRMax[1] = +1;
            NoiseReductionAmsSNRMax[2] = +1;

            NoiseReductionAmsGainMin[0] = -16;
            NoiseReductionAmsGainMin[1] = -16;
            NoiseReductionAmsGainMin[2] = -16;
        }

        /// <summary>Original name: AcousticStimulationOperationMode</summary>
        public bool AcousticStimulationOperationMode { get; set; } = false;

        /// <summary>Original name: easCIDelay_ms</summary>
        public double EasCiDelay_ms { get; set; } = 1.9;

        /// <summary>Original name: emsCIDelay_ms</summary>
        public double EmsCiDelay_ms { get; set; } = 0;

        /// <summary>
        /// Original name: emsMSDelay_ms
        /// Possible values: 5.1, 8.1
        /// </summary>
        public double EmsMsDelay_ms { get; set; } = 0;

        /// <summary>Range: 0~255</summary>
        /// <summary>Original name: InputCalibrationTable</summary>
        public int InputCalibrationTable { get; set; } = 0;

        /// <summary>Range: 0~255</summary>
        /// <summary>Original name: OutputCalibrationTable</summary>
        public int OutputCalibrationTable { get; set; } = 0;

        /// <summary>Original name: AMS_VolAtInput</summary>
        public bool Volume_at_input { get; set; } = false;

        /// <summary>Original name: volMin_Ams</summary>
        public double VolMin_Ams { get; set; } = 0;

        /// <summary>Original name: volStart_Ams</summary>
        public double VolStart_Ams { get; set; } = 0;

        /// <summary>Original name: volMax_Ams</summary>
        public double VolMax_Ams { get; set; } = 0;

        /// <summary>Original name: compressorOperationMode</summary>
        public bool CompressorOperationMode { get; set; } = true;

        /// <summary>
        /// This fixed array of 9 bands is filled in the constructor. Property initializers run
        /// before the constructor body, so the array already exists when the constructor fills it.
        /// </summary>
        public CompressorSet[] Compressor { get; } = new CompressorSet[9];

        /// <summary>Original name: MaximumAllowedOutpowSPL</summary>
        public double[] MaximumAllowedOutpow_dBSPL { get; } = new double[32];

        /// <summary>
        /// Noise reduction starts off; Ams_Nr_sel only matters once this mode is turned on.
        /// </summary>
        public AmsNrOperationMode NoiseReductionOperationMode { get; set; } = AmsNrOperationMode.Off;

        /// <summary>
        /// Example: ams_Nr_sel = @(9) [0 0 0 0 1 1 1 2 2] -> G factor => diffused noise
        ///          ams_Nr_sel = @(9) [0 0 0 0 0 0 0 0 0] -> compute G factor => diffused / point source noise
        ///          ams_Nr_sel = @(9) [2 2 2 2 2 2 2 2 2] -> G = 2 => point source noise
        ///
        /// ams NR activated states are all the nonzero states.
        ///
        /// Range: 0~255
        /// Original name: NoiseReductionAmsSel
        /// </summary>
        public int[] Ams_Nr_sel { get; } = new int[9];

        /// <summary>
        /// Range: -20~+20
        /// Range Unit: dB
        /// Original name: NoiseReductionAmsSNRMin
        /// </summary>
        public double[] NoiseReductionAmsSNRMin { get; } = new double[3];

        /// <summary>
        /// Range: -20~+20
        /// Range Unit: dB
        /// Original name: NoiseReductionAmsSNRMax
        /// </summary>
        public double[] NoiseReductionAmsSNRMax { get; } = new double[3];

        /// <summary>
        /// Range: -20~+20
        /// Range Unit: dB
        /// Original name: NoiseReductionAmsGainMin
        /// </summary>
        public double[] NoiseReductionAmsGainMin { get; } = new double[3];

        /// <summary>Original name: ams_Nr_setAMSselManually</summary>
        public bool NoiseReduction_set_Ams_sel_manually { get; set; } = false;

        /// <summary>Original name: ams_Nr_addASICAGC_CompensationToAMS_SNR_MAX</summary>
        public bool NoiseReduction_add_ASIC_AGC_Compensation_SNRMax { get; set; } = true;

        /// <summary>Original name: ams_Nr_addToAMS_SNR_MAX</summary>
        public double NoiseReduction_add_to_AMS_SNR_MAX { get; set; } = 5;

        /// <summary>Original name: ams_Nr_setNRparametersManually</summary>
        public bool NoiseReduction_set_NR_Parameters_manually { get; set; } = false;

        /// <summary>Original name: FeedbackManager_OperationMode</summary>
        public bool FeedbackManagerOperationMode { get; set; } = false;
    }
}
