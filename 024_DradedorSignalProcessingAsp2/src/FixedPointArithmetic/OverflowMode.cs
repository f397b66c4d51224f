/*
 * Ways to handle a value outside a fixed-point format's range: clamp it to the limit, or wrap it
 * around.
 */
namespace Dradedor.SignalProcessing.Asp2.FixedPointArithmetic
{
    public enum OverflowMode
    {
        Saturation,
        WrapAround
    }
}
