/*
 * Lists six quantization options; Truncate is 0 and the default, and RoundMidPointToMinusInfinity
 * is 5.
 */
namespace Dradedor.Core.Utility.Common.FixedPointArithmetic
{
    public enum QuantizationMode
    {
        Truncate,
        Round,
        Ceiling,
        Fix,
        TruncateToZero,
        RoundMidPointToMinusInfinity
    }
}
