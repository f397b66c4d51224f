namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>DSP settings parameters used for data log evaluation (BTE).</summary>
    public class DspSettingDataLoggingMetadata
    {
        /// <summary>
        /// The thresholds step by 10 dB, from 36 at index 0 to 86 at index 5.
        /// </summary>
        public DspSettingDataLoggingMetadata()
        {
            for (int i = 0; i < 6; i++)
            {
                // Index i gives 36+10i, for example 56 at index 2.
                PowestThresholds_dBSPL[i] = 36 + i * 10;
            }
        }

        /// <summary>Original name: Powest_weightcurve</summary>
        public int PowestWeightcurve { get; set; } = 0;

        /// <summary>Original name: Powest_Thr</summary>
        public int[] PowestThresholds_dBSPL { get; } = new int[6];

        /// <summary>Original name: Powest_STC</summary>
        public double PowestSmoothingTimeConstant_secs { get; set; } = 6.5 * 60;

        /// <summary>Original name: LT_Powest</summary>
        public bool LtPowest { get; set; } = true;

        /// <summary>Whether to ignore the influence of the DL -coil while analyzing signal dynamics</summary>
        public bool IgnoreDlCoil { get; set; } = false;
    }
}
