/*
 * Pulse polarities; Negative, Positive and Anodic are aliases of the first two members.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum PulsePolarity
    {
        CathodicFirst,
        AnodicFirst,
        Undefined,
        StimulationFirst,
        Negative = CathodicFirst,
        Positive = AnodicFirst,
        Anodic = AnodicFirst,
    }
}
