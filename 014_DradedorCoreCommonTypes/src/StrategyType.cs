namespace Dradedor.Core.CommonTypes
{
    /// <summary>
    /// Members have implicit values starting at zero.
    /// </summary>
    public enum StrategyType
    {
        CisPlusStrategy,
        HdcisStrategy,
        Fs1Strategy,
        Fs2Strategy,
        Fs2ParallelStrategy,
        HdcisGroupsStrategy,
        HdcisParallelStrategy
    }
}
