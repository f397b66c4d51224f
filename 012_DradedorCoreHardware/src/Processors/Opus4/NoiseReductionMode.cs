/*
 * Byte-backed noise reduction levels: Off 0, Mild 1 and Strong 2.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4
{
    public enum NoiseReductionMode : byte
    {
        Off = 0,
        Mild = 1,
        Strong = 2
    }
}
