namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Metadata for DSPSystem's BeamForming.
    /// </summary>
    public class DspSystemBeamFormingMetadata
    {
        // empty
    }
}
