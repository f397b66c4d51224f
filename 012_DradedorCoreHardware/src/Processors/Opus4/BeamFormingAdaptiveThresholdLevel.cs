/*
 * Byte-backed threshold level with only Low 0 and High 2; the value 1 has no name.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4
{
    public enum BeamFormingAdaptiveThresholdLevel : byte
    {
        Low = 0,
        High = 2,
    }
}
