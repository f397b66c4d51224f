/*
 * Int-backed Zc amplitude thresholds: Low 0, Middle 1 and High 2.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum ZcSignalEventAmplitudeThreshold : int
    {
        Low = 0,
        Middle = 1,
        High = 2
    }
}
