/*
 * Byte-backed strategy codes, numbered implicitly from CisPlusStrategy at 0 to
 * HdcisParallelStrategy at 6.
 */
namespace Dradedor.Core.Hardware.Common
{
    public enum StrategyType : byte
    {
        CisPlusStrategy,
        HdcisStrategy,
        Fs1Strategy,
        Fs2Strategy, 
        Fs2ParallelStrategy, 
        HdcisGroupsStrategy,
        HdcisParallelStrategy,
    }
}
