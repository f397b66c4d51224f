namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Metadata for DSPSystem's SignalClassification.
    /// </summary>
    public class DspSystemSignalClassificationMetadata
    {
        /// <summary>
        /// SC parameter set version.
        /// Original name: SC.ParameterSet
        /// </summary>
        public ScParameterSet ParameterSet { get; set; } = ScParameterSet.SET_20180618;
    }
}
