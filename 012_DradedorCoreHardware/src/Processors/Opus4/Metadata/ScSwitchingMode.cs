/*
 * Int-backed Sc switching modes: Aggressive 0 and Moderate 1.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum ScSwitchingMode : int
    {
        Aggressive = 0,
        Moderate = 1
    }
}
