/*
 * Ways to map a value that falls between two fixed-point codes onto one of them.
 */
namespace Dradedor.SignalProcessing.Asp2.FixedPointArithmetic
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
