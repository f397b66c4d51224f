/*
 * Int-backed Msf modes, numbered implicitly from NORMAL 0 to ZEROOUT 3.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum MsfOperationMode : int
    {
        NORMAL = 0,
        OFF,
        PASSTHROUGH,
        ZEROOUT
    }
}
