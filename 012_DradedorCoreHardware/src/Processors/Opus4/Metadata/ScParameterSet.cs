/*
 * Int-backed Sc parameter set selector with a single member at 0.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum ScParameterSet : int
    {
        SET_20180618 = 0
    };
}
