/*
 * Holds two coefficients, Alpha and Beta, both of which default to zero.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class CicMetadata
    {
        #region Properties

        public double Alpha { get; set; } = 0;

        public double Beta { get; set; } = 0;

        #endregion Properties
    }
}
