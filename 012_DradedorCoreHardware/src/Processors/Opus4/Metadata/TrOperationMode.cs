/*
 * Int-backed Tr modes: Off 0 and five reduction, enhancement or suppression modes numbered 1 to 5.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum TrOperationMode : int
    {
        Off = 0,
        TransientReduction = 1,
        OnsetEnhancement = 2,
        OnsetSuppression = 3,
        HighLevelEnhancement = 4,
        HighLevelSuppression = 5
    }
}
