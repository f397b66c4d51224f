/*
 * Fixed-point overflow handling choices, numbered explicitly as 0 and 1.
 */
namespace Dradedor.Legacy.SignalProcessing.Asp2.FixedPointArithmetic
{
    public enum OverflowMode
    {
        Saturation = 0,
        WrapAround = 1
    }
}
