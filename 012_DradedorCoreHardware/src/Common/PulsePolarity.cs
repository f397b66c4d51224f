/*
 * Byte-backed pulse polarity: CathodicFirst is 0 and AnodicFirst is 1, the reverse of
 * StmSignumFirstPhase.
 */
namespace Dradedor.Core.Hardware.Common
{
    public enum PulsePolarity : byte
    {
        CathodicFirst,
        AnodicFirst
    }
}
