/*
 * Byte-backed beam-forming mode: Omni 0, Fixed 1 and Adaptive 2.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4
{
    public enum BeamFormingMode : byte
    {
        Omni = 0,
        Fixed = 1,
        Adaptive = 2,
    };
}
