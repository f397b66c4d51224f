/*
 * Holds mapping law settings: compression mode, beep and LED signal flags, volume limits, and
 * twelve-entry per-channel arrays for amplitudes, section maxima, compression factors, output
 * increments and pulse phase durations. Most arrays are get-only and start at zero. Only the two
 * compression factor arrays have setters, and only the pulse phase durations get non-zero
 * defaults.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class MaplawMetadata
    {
        #region Properties

        public MaplawCompressionMode CompressionMode { get; set; } = MaplawCompressionMode.ChannelSpecific;
        public bool BeepConfirmation { get; set; } = true;
        public bool BeepWarning { get; set; } = true;
        public uint BeepVolume { get; set; } = 1;
        /// <summary>
        /// 512 / 4 evaluates to 128, which is the fixed length of this byte table.
        /// </summary>
        public byte[] LookupTable { get; } = new byte[512 / 4];
        public bool LedSignalBatteryEmpty { get; set; } = true;
        public bool LedSignalConfirmation { get; set; } = true;
        public bool LedSignalProgramChange { get; set; } = true;
        public bool LedSignalProcessorOn { get; set; } = true;
        public bool LedSignalWarning { get; set; } = true;
        public MapMaplawOperationMode OperationMode { get; set; } = MapMaplawOperationMode.Preemphasis;
        public uint PreAmplification { get; set; } = 133;
        public bool MicrophoneMonitor { get; set; } = true;

        public double[] AmplitudeMcl_cu { get; } = new double[12];
        public double[] AmplitudeThr_cu { get; } = new double[12];

        public uint ExpectedAmbientLevel { get; set; } = 37;

        public double[] MaplawMaximumSection1 { get; } = new double[12];
        public double[] MaplawMaximumSection2 { get; } = new double[12];
        public double[] MaplawMaximumSection3 { get; } = new double[12];
        public double[] MaplawMaximumSection4 { get; } = new double[12];
        public uint[] MaplawCompressionFactorSection2 { get; set; } = new uint[12];
        public uint[] MaplawCompressionFactorSection4 { get; set; } = new uint[12];

        public double[] MaplawOutputIncrementSection2 { get; } = new double[12];
        public double[] MaplawOutputIncrementSection4 { get; } = new double[12];
        public double[] PulsePhaseDuration_us { get; } = new double[12];

        public uint TargetHL { get; set; } = 25;

        /// <summary>
        /// Volume starts at 75 within a range of 0 to 100, the same shape as the automatic gain
        /// control sensitivity defaults.
        /// </summary>
        public uint VolumeDefault { get; set; } = 75;
        public uint VolumeMaximum { get; set; } = 100;
        public uint VolumeMinimum { get; set; } = 0;
        public MapVolumeOperationMode VolumeOperationMode { get; set; } = MapVolumeOperationMode.IBK;

        #endregion Properties

        /// <summary>
        /// Sets each of the twelve channels to a pulse phase duration of 8. The loop follows the
        /// array length, so the value reaches every entry.
        /// </summary>
        public MaplawMetadata()
        {
            for (int i = 0; i < PulsePhaseDuration_us.Length; i++)
                PulsePhaseDuration_us[i] = 8;
        }
    }
}
