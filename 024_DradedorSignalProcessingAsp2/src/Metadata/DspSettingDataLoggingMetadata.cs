/*
 * Holds data logging settings: two flags, a power estimate smoothing constant of 5, a weight curve
 * choice, and six power thresholds that the constructor fills.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class DspSettingDataLoggingMetadata
    {
        #region Properties

        public bool IgnoreDlCoil { get; set; } = false;
        public bool LtPowest { get; set; } = true;
        public double PowestSmoothingTimeConstant_secs { get; set; } = 5;
        public int PowestWeightcurve { get; set; } = 0;

        public int[] PowestThresholds_dBSPL { get; } = new int[6];

        #endregion Properties

        #region Constructors

        public DspSettingDataLoggingMetadata()
        {
            for (int i = 0; i < 6; i++)
            {
                // The thresholds step by 10 from 36, giving 36, 46, 56, 66, 76 and 86.
                PowestThresholds_dBSPL[i] = 36 + (i * 10);
            }
        }

        #endregion Constructors
    }
}
