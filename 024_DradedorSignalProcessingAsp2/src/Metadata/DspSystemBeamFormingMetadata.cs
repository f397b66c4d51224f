/*
 * Declares a class whose only member is an empty constructor, so it holds no settings.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class DspSystemBeamFormingMetadata
    {
        #region Constructors

        public DspSystemBeamFormingMetadata()
        {
        }

        #endregion Constructors
    }
}
