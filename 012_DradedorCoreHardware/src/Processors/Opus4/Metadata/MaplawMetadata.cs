/*
 * Holds maplaw settings for twelve channels: four section maxima, two output increments and two
 * compression factors per channel, amplitudes and pulse phase durations. It also holds the volume
 * range and beep, LED and microphone monitor options. The getter-only arrays keep their length;
 * the two compression factor arrays have setters and can be replaced.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class MaplawMetadata
	{
		#region Constructors

		public MaplawMetadata()
		{
			// Pulse phase duration starts at 8.0 on all twelve channels; every other per-channel
			// array stays at zero until set.
			for (var i = 0; i < 12; i++)
			{
				PulsePhaseDuration[i] = 8.0;
			}
		}

		#endregion Constructors

		#region Properties

		public MapMaplawOperationMode OperationMode { get; set; } = MapMaplawOperationMode.Preemphasis;

		public MaplawCompressionMode CompressionMode { get; set; } = MaplawCompressionMode.ChannelSpecific;

		public double[] MaplawMaximumSection1 { get; } = new double[12];

		public double[] MaplawMaximumSection2 { get; } = new double[12];

		public double[] MaplawMaximumSection3 { get; } = new double[12];

		public double[] MaplawMaximumSection4 { get; } = new double[12];

		public double[] MaplawOutputIncrementSection2 { get; } = new double[12];

		public double[] MaplawOutputIncrementSection4 { get; } = new double[12];

		public uint[] MaplawCompressionFactorSection2 { get; set; } = new uint[12];

		public uint[] MaplawCompressionFactorSection4 { get; set; } = new uint[12];

		public uint VolumeMinimum { get; set; }

		/// <summary>
		/// Volume runs from 0 to 100 with a default of 75, the same numbers used for the gain
		/// control sensitivity.
		/// </summary>
		public uint VolumeDefault { get; set; } = 75;

		public uint VolumeMaximum { get; set; } = 100;

		public MapVolumeOperationMode VolumeOperationMode { get; set; }

		public double[] AmplitudeMcl { get; } = new double[12];

		public double[] AmplitudeThr { get; } = new double[12];

		public double[] PulsePhaseDuration { get; } = new double[12];

		public uint TargetHL { get; set; } = 25;

		public uint ExpectedAmbientLevel { get; set; } = 37;

		public uint PreAmplification { get; set; } = 133;

		public bool BeepConfirmation { get; set; } = true;

		public bool BeepWarning { get; set; } = true;

		public uint BeepVolume { get; set; } = 1;

		public bool LedSignalProgramChange { get; set; } = true;

		public bool LedSignalProcessorOn { get; set; } = true;

		public bool LedSignalConfirmation { get; set; } = true;

		public bool LedSignalWarning { get; set; } = true;

		public bool LedSignalBatteryEmpty { get; set; } = true;

		public bool MicrophoneMonitor { get; set; } = true;

		/// <summary>
		/// A 128-byte table that is all zero after construction; nothing in this class fills it.
		/// </summary>
		public byte[] LookupTable { get; } = new byte[128];

		#endregion Properties
	}
}
