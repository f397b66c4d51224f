/*
 * Int-backed Bf operation modes from Omni 0 to AutoAbf 3.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum BfOperationMode : int
    {
        Omni = 0,
        Natural = 1,
        Adaptive = 2,
        AutoAbf = 3
    }
}
