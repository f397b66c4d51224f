/*
 * Fixed-point rounding choices; after the explicit 0 and 1, the rest take 2 to 5.
 */
namespace Dradedor.Legacy.SignalProcessing.Asp2.FixedPointArithmetic
{
    public enum QuantizationMode
    {
        Truncate = 0,
        Round = 1,
        Ceiling,
        Fix,
        TruncateToZero,
        RoundMidPointToMinusInfinity
    }
}
