/*
 * Int-backed levels Low 0, Moderate 1 and High 2, unlike BeamFormingAdaptiveThresholdLevel, which
 * lacks 1.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum BfAbfAutoLevelThreshold : int
    {
        Low = 0,
        Moderate = 1,
        High = 2
    }
}
