/*
 * Lists two overflow options; Saturation, as value 0, is the default.
 */
namespace Dradedor.Core.Utility.Common.FixedPointArithmetic
{
    public enum OverflowMode
    {
        Saturation,
        WrapAround
    }
}
