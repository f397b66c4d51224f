/*
 * Holds acoustic/mechanical stimulation settings: delays, volume range, calibration table
 * selectors, noise reduction switches and limits, and nine compressor sets. The array properties
 * get their storage from property initializers, which run before the constructor body, so the
 * constructor can index into them without hitting null. Getter-only arrays keep a fixed length,
 * but their elements stay writable.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class DspSettingAcousticMechanicalStimulationMetadata
	{
		#region Constructors

		public DspSettingAcousticMechanicalStimulationMetadata()
		{
			// All nine compressor sets start the same: 10 ms attack, 400 ms release, expansion
			// below 40 dB SPL at ratio 0.25, and ratio 1 at 40 dB SPL with 0 dB maximum gain.
			for (var i = 0; i < 9; i++)
			{
				Compressor[i] = new CompressorSet
				{
					AttackTime_ms = 10,
					ReleaseTime_ms = 400,
					ExpansionThreshold_dBSPL = 40,
					ExpansionRatio = 0.25,
					CompressionThreshold_dBSPL = 40,
					CompressionRatio = 1,
					MaximumGain_dB = 0
				};
			}

			// Each of the 32 output limits starts at 118 dB SPL.
			for (var i = 0; i < 32; i++)
			{
				MaximumAllowedOutpow_dBSPL[i] = 118;
			}
			// Splits the nine entries into three groups: entries 0 to 3 get 0, entries 4 to 6 get
			// 1, and entries 7 and 8 get 2.
			Ams_Nr_sel[0] = 0;
			Ams_Nr_sel[1] = 0;
			Ams_Nr_sel[2] = 0;
			Ams_Nr_sel[3] = 0;
			Ams_Nr_sel[4] = 1;
			Ams_Nr_sel[5] = 1;
			Ams_Nr_sel[6] = 1;
			Ams_Nr_sel[7] = 2;
			Ams_Nr_sel[8] = 2;

			// SNR window per entry: entry 0 spans -13 to 2, and entries 1 and 2 span -12 to 1.
			NoiseReductionAmsSNRMin[0] = -13;
			NoiseReductionAmsSNRMin[1] = -12;
			NoiseReductionAmsSNRMin[2] = -12;
			NoiseReductionAmsSNRMax[0] = 2;
			NoiseReductionAmsSNRMax[1] = 1;
			NoiseReductionAmsSNRMax[2] = 1;

			// All three gain minima start at -16.
			NoiseReductionAmsGainMin[0] = -16;
			NoiseReductionAmsGainMin[1] = -16;
			NoiseReductionAmsGainMin[2] = -16;
		}

		#endregion Constructors

		#region Properties

		public bool AcousticStimulationOperationMode { get; set; }

		public double EasCiDelay_ms { get; set; } = 1.9;

		public double EmsCiDelay_ms { get; set; }

		public double EmsMsDelay_ms { get; set; }

		public bool CompressorOperationMode { get; set; } = true;

		public int InputCalibrationTable { get; set; }

		public bool Volume_at_input { get; set; }

		public double VolMin_Ams { get; set; }

		public double VolStart_Ams { get; set; }

		public double VolMax_Ams { get; set; }

		public AmsNrOperationMode NoiseReductionOperationMode { get; set; }

		public int OutputCalibrationTable { get; set; }

		public bool NoiseReduction_set_Ams_sel_manually { get; set; }

		public bool NoiseReduction_set_NR_Parameters_manually { get; set; }

		public bool FeedbackManagerOperationMode { get; set; }

		/// <summary>
		/// Callers cannot swap this array, but they can replace any CompressorSet element, null
		/// included.
		/// </summary>
		public CompressorSet[] Compressor { get; } = new CompressorSet[9];

		public double[] MaximumAllowedOutpow_dBSPL { get; } = new double[32];

		public int[] Ams_Nr_sel { get; } = new int[9];

		public double[] NoiseReductionAmsSNRMin { get; } = new double[3];

		public double[] NoiseReductionAmsSNRMax { get; } = new double[3];

		public double[] NoiseReductionAmsGainMin { get; } = new double[3];

		public bool NoiseReduction_add_ASIC_AGC_Compensation_SNRMax { get; set; } = true;

		public double NoiseReduction_add_to_AMS_SNR_MAX { get; set; } = 5;

		#endregion Properties

		#region HelperClasses

		/// <summary>
		/// This class allows instances to easily be type-declared by simply using the class and then having to instantiate an instance (e.g., <c>new CompressorSet {...}</c>).
		/// </summary>
		public class CompressorSet
		{
			public double AttackTime_ms { get; set; }

			public double ReleaseTime_ms { get; set; }

			public double ExpansionThreshold_dBSPL { get; set; }

			public double ExpansionRatio { get; set; }

			public double CompressionThreshold_dBSPL { get; set; }

			public double CompressionRatio { get; set; }

			public double MaximumGain_dB { get; set; }
		}

		#endregion
	}
}
