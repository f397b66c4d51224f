/*
 * Holds data logging settings for one DSP setting: six power thresholds, a 390 s smoothing
 * constant and flags.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class DspSettingDataLoggingMetadata
	{
		#region Constructors

		public DspSettingDataLoggingMetadata()
		{
			// Thresholds step by 10 from 36, giving 36, 46, 56, 66, 76 and 86 dB SPL.
			for (var i = 0; i < 6; i++)
			{
				PowestThresholds_dBSPL[i] = 36 + i * 10;
			}
		}

		#endregion Constructors

		#region Properties

		public int PowestWeightcurve { get; set; }

		public int[] PowestThresholds_dBSPL { get; } = new int[6];

		public double PowestSmoothingTimeConstant_secs { get; set; } = 390;

		public bool LtPowest { get; set; } = true;

		public bool IgnoreDlCoil { get; set; }

		#endregion Properties
	}
}
