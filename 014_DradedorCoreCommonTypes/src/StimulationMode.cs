/*
 * Stimulation modes, numbered implicitly from zero in declaration order.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum StimulationMode
    {
        Sequential,
        Simultaneous,
        Mp1,
        Parallel,
        ContinuousInterleavedSampling,
        ConditionalInterleavedSampling,
    }
}
