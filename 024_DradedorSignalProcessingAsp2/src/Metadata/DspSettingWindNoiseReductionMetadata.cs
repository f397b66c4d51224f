/*
 * Holds wind noise reduction settings: Mild mode by default, with Exclusive off.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class DspSettingWindNoiseReductionMetadata
    {
        #region Properties
        public bool Exclusive { get; set; } = false;
        public WnrMode Mode { get; set; } = WnrMode.Mild;
        #endregion Properties
    }
}
