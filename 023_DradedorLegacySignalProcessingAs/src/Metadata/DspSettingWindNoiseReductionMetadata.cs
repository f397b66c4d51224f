namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Metadata for DSPSetting's Windnoisereduction.
    /// </summary>
    public class DspSettingWindNoiseReductionMetadata
    {
        /// <summary>Original name: WNR.mode</summary>
        public WnrMode Mode { get; set; } = WnrMode.Mild;

        /// <summary>Original name: WNR.exclusive</summary>
        public bool Exclusive { get; set; } = false;
    }
}
