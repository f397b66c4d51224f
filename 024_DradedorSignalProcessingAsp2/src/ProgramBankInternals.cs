namespace Dradedor.SignalProcessing.Asp2
{
    /// <summary>
    /// Defaulted program values for internal use that are not part of the program bank; per-band arrays hold one entry per filter band.
    /// </summary>
    internal class ProgramBankInternals
    {
        public uint[] FUp_Hz { get; } = new uint[AsicConstants.NumberOfFilterBands];
        public uint[] FDown_Hz { get; } = new uint[AsicConstants.NumberOfFilterBands];
        public uint[] NrSfbEnabled { get; } = new uint[AsicConstants.NumberOfSfbChannels];
        /// <summary>Desired envelope rate before maplaw compression [Hz].</summary>
        public uint[] DesiredEnvelopeRate_Hz { get; } = new uint[AsicConstants.NumberOfFilterBands];
        /// <summary>Group shaping delay [ms], calculated and written to the frame format.</summary>
        public double[] GroupShapingDelay_ms { get; } = new double[AsicConstants.NumberOfFilterBands];
        /// <summary>Boundary frequencies the filter design achieved, next to the requested FUp_Hz and FDown_Hz.</summary>
        public uint[] FUpAchieved_Hz { get; } = new uint[AsicConstants.NumberOfFilterBands];
        public uint[] FDownAchieved_Hz { get; } = new uint[AsicConstants.NumberOfFilterBands];
        /// <summary>Filter response at the boundaries, which may not reach -6 dB.</summary>
        public double[] TfFUpAchieved_dB { get; } = new double[AsicConstants.NumberOfFilterBands];
        public double[] TfFDownAchieved_dB { get; } = new double[AsicConstants.NumberOfFilterBands];
        /// <summary>Side lobe attenuation the design achieves, one per boundary.</summary>
        public double[] Sidelobe1_dB { get; } = new double[AsicConstants.NumberOfFilterBands];
        public double[] Sidelobe2_dB { get; } = new double[AsicConstants.NumberOfFilterBands];
    }
}
