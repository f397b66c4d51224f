namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>Cic's MetaData.</summary>
    public class CicMetadata
    {
        /// <summary>Original name: CIC_alpha</summary>
        public double Alpha { get; set; } = 0;

        /// <summary>Original name: CIC_beta</summary>
        public double Beta { get; set; } = 0;
    }
}
