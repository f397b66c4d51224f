namespace Dradedor.Legacy.SignalProcessing.Asp2
{
    /// <summary>
    /// DSP Setting values that are defaulted and other internal use only settings that are not part of the DSP setting.
    /// </summary>
    internal class ProgramBankInternals
    {
        /// <summary>
        /// Filter bank boundary frequency fUp defaulted value
        /// </summary>
        public uint[] FUp_Hz { get; } = new uint[AsicConstants.NumberOfFilterBands];

        /// <summary>
        /// Filter bank boundary frequency fDown defaulted value
        /// </summary>
        public uint[] FDown_Hz { get; } = new uint[AsicConstants.NumberOfFilterBands];

        /// <summary>
        /// Normal stimulation block - number of stimulated electrodes defaulted value
        /// Sound / No SOund adaptive stimulation number for immediate switching
        /// </summary>
        public uint[] NrSfbEnabled { get; } = new uint[AsicConstants.NumberOfSfbChannels];

        /// <summary>
        /// AGC related - desired envelope rate before maplaw compression [Hz]
        /// </summary>
        public uint[] DesiredEnvelopeRate_Hz { get; } = new uint[AsicConstants.NumberOfFilterBands];

        /// <summary>
        /// Group shaping delay [ms] - calculated and written to frame format
        /// </summary>
        public double[] GroupShapingDelay_ms { get; } = new double[AsicConstants.NumberOfFilterBands];

        /// <summary>
        /// Filterbank boundary frequency in Hz achievable in the design by the BS225 electrode
        /// </summary>
        public uint[] FUpAchieved_Hz { get; } = new uint[AsicConstants.NumberOfFilterBands];

        /// <summary>
        /// Filterbank boundary frequency in Hz achievable in the design by the BS225 electrode        
        /// </summary>
        public uint[] FDownAchieved_Hz { get; } = new uint[AsicConstants.NumberOfFilterBands];

        /// <summary>
        /// In down band going channels, filter response close to the upper boundary frequency fUp may not achieve -6 dB. This is also what makes it possible to predict stimulation patterns on the electrode.
        /// </summary>
        public double[] TfFUpAchieved_dB { get; } = new double[AsicConstants.NumberOfFilterBands];

        /// <summary>
        /// In up band going channels, filter response close to the lower boundary frequency fDown may not achieve -6 dB. This is also what makes it possible to predict stimulation patterns on the electrode.
        /// </summary>
        public double[] TfFDownAchieved_dB { get; } = new double[AsicConstants.NumberOfFilterBands];

        /// <summary>
        /// Side lobe attenuation achievable by the design of the EL, One side lobe per boundary, down band going from from DN[5] to second frequency interval
        /// </summary>
        public double[] Sidelobe1_dB { get; } = new double[AsicConstants.NumberOfFilterBands];

        /// <summary>
        /// Side lobe attenuation achievable by the design of the EL, One side lobe per boundary, up band going from two first frequency intervals to fUP[6]. But this could be changed based on SV feedback.
        /// </summary>
        public double[] Sidelobe2_dB { get; } = new double[AsicConstants.NumberOfFilterBands];
    }
}
