namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>DatawordGenerator's MetaData.</summary>
    public class DatawordGeneratorMetadata
    {
        // empty
    }
}
