namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Metadata for FrontEnd's interactions.
    /// </summary>
    public class FrontEndInteractionsMetadata
    {
        // empty
    }
}
