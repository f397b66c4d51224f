/*
 * Int-backed Cp channel modes: Off 0 and five others numbered 1 to 5.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum CpChannelOperationMode : int
    {
        Off = 0,
        Env = 1,
        Csss = 2,
        Cfs = 3,
        Bbp = 4,
        EnvLp = 5
    }
}
