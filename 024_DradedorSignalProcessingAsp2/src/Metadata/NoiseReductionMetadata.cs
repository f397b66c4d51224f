/*
 * Holds noise reduction defaults: gain applied on all twelve channels, Off mode, and three-entry
 * limits with gain from -6 to 0 and SNR from -8 to 4. The per-channel selector and the six-entry
 * harmonic coding arrays start at zero. Because the array properties are get-only, their lengths
 * stay fixed.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class NoiseReductionMetadata
    {
        #region Properties

        public bool[] ApplicationOfGain { get; } = new bool[12]
        {
                true,true,true,true,true,true,true,true,true,true,true,true
        };
        public uint FadingMode { get; set; } = 5;
        public int[] GainMax { get; } = new int[3];
        public int[] GainMin { get; } = new int[3] { -6, -6, -6 };
        public uint[] HarmonicCodingMode { get; } = new uint[6];
        public uint LpFilterCutoffFrequency { get; set; } = 70;
        public NrOperationMode OperationMode { get; set; } = NrOperationMode.Off;
        public uint ScnrRate { get; set; } = 149;
        public uint[] SetSel { get; } = new uint[12];
        public uint GainSmoothingMode { get; set; } = 0;
        public uint SnrMode { get; set; } = 0;
        public int[] SnrMax { get; } = new int[3] { 4, 4, 4 };
        public int[] SnrMin { get; } = new int[3] { -8, -8, -8 };

        #endregion Properties
    }
}
