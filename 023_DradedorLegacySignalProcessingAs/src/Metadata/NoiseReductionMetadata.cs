namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// The per-subband arrays have 6 entries, the per-channel arrays have 12, and the MUSBOO limits
    /// have 3 entries, one per selector group.
    /// </summary>
    public class NoiseReductionMetadata
    {
        /// <summary>Original name: NRmode</summary>
        public NrOperationMode OperationMode { get; set; } = NrOperationMode.Off;

        /// <summary>Original name: HC1</summary>
        public uint[] HarmonicCodingMode { get; } = new uint[6];

        /// <summary>Original name: SCNRrate</summary>
        public uint ScnrRate { get; set; } = 149;

        /// <summary>Original name: f_lpCut</summary>
        public uint LpFilterCutoffFrequency { get; set; } = 70;

        /// <summary>Original name: SNRmode</summary>
        public uint SnrMode { get; set; } = 0;

        /// <summary>Original name: GSmode</summary>
        public uint GainSmoothingMode { get; set; } = 0;

        /// <summary>Original name: SetSel</summary>
        public uint[] SetSel { get; } = new uint[12];

        /// <summary>Original name: MUSBOO_SNRmin</summary>
        public int[] SnrMin { get; } = new int[] { -8, -8, -8 };
        /// <summary>Original name: MUSBOO_SNRmax</summary>
        public int[] SnrMax { get; } = new int[] { +4, +4, +4 };
        /// <summary>Original name: MUSBOO_Gmin</summary>
        public int[] GainMin { get; } = new int[] { -6, -6, -6 };
        /// <summary>Original name: MUSBOO_Gmax</summary>
        public int[] GainMax { get; } = new int[3];

        /// <summary>Original name: fadingMode</summary>
        public uint FadingMode { get; set; } = 0b101;

        /// <summary>Original name: gains applied (i.e., only for high amplitude envelopes) (1 if NRc==1 and echCnt>=GCNRc && MCi>MNSCi; 0 otherwise).</summary>
        public bool[] ApplicationOfGain { get; } = new bool[]
        {
            true, true, true, true, true, true, true, true, true, true, true, true
        };
    }
}
