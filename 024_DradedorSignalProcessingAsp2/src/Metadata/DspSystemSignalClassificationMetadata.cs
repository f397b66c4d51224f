/*
 * Holds which signal classification parameter set to use, defaulting to the set named in the
 * initializer.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class DspSystemSignalClassificationMetadata
    {
        #region Properties

        public ScParameterSet ParameterSet { get; set; } = ScParameterSet.SET_20180618;

        #endregion Properties
    }
}
