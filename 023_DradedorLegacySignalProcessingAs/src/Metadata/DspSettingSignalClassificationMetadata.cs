namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Metadata for DSPSetting's SignalClassification.
    /// </summary>
    public class DspSettingSignalClassificationMetadata
    {
        /// <summary>
        /// This holds the on/off state of the wind-noise, beamforming, noise-reduction and
        /// transient-reduction blocks for one scene.
        /// </summary>
        public struct SceneConfiguration
        {
            /// <summary>
            /// A true value enables this block for the scene.
            /// </summary>
            public bool WNR { get; set; }
            public bool BF { get; set; }
            public bool NR { get; set; }
            public bool TR { get; set; }
        }

        /// <summary>Original name: SC.logging</summary>
        public bool Logging { get; set; } = true;
        /// <summary>Original name: SC.switching</summary>
        public bool Switching { get; set; } = false;
        /// <summary>Original name: SC.HighSilence</summary>
        public bool HighSilence { get; set; } = false;
        /// <summary>Original name: SC.Fast</summary>
        public bool Fast { get; set; } = false;
        /// <summary>Original name: SC.switchingMode</summary>
        public ScSwitchingMode SwitchingMode { get; set; } = ScSwitchingMode.Aggressive;
        /// <summary>Original name: SC.switchForSilence</summary>
        public bool SwitchForSilence { get; set; } = false;
        /// <summary>Original name: SC.LeaveWnrIndependent</summary>
        public bool LeaveWnrIndependent { get; set; } = false;

        /// <summary>
        /// Array of controlparameters for automatic switching.
        /// For each scene, whether the processing block is active (1) or not (0).
        /// For now, the processing block parameters can only be "0" or "4"
        /// (as well as the values of SwitchingMatrix, 1..5 and N).
        ///
        /// Original name: SC.SwitchingMatrix
        /// </summary>
        public SceneConfiguration[] SwitchingMatrix { get; set; } = new SceneConfiguration[]
        {
            new SceneConfiguration
            {
                // The matrix has 6 scenes by default, and the scene's index selects the row. In
                // the last row every block is off.
                WNR = true, BF = false, NR = false, TR = false
            },
            new SceneConfiguration
            {
                WNR = true, BF = true, NR = true, TR = true
            },
            new SceneConfiguration
            {
                WNR = true, BF = false, NR = false, TR = false
            },
            new SceneConfiguration
            {
                WNR = true, BF = true, NR = true, TR = false
            },
            new SceneConfiguration
            {
                WNR = true, BF = true, NR = true, TR = true
            },
            new SceneConfiguration
            {
                WNR = false, BF = false, NR = false, TR = false
            },
        };

        /// <summary>Original name: SC.onTelecoil</summary>
        public bool OnTelecoil { get; set; } = true;
    }
}
