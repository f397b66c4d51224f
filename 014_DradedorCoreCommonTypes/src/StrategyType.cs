/*
 * Stimulation strategies with thirteen distinct values from 0 to 12, plus shorter alias names.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum StrategyType
    {
        CisPlusStrategy,
        HdcisStrategy,
        Fs1Strategy,
        Fs2Strategy,
        Fs2ParallelStrategy,
        HdcisGroupsStrategy,
        HdcisParallelStrategy,
        Cis,
        Default,
        HDCIS_STAR,
        FS4,
        FS4_p,
        FSP,
        /// <summary>
        /// Each alias equals a Strategy-suffixed member: Hdcis and HDCIS both map to HdcisStrategy,
        /// while HDCIS_STAR is a separate value, 9.
        /// </summary>
        CisPlus = CisPlusStrategy,
        Hdcis = HdcisStrategy,
        Fs1 = Fs1Strategy,
        Fs2 = Fs2Strategy,
        Fs2Parallel = Fs2ParallelStrategy,
        HdcisGroup = HdcisGroupsStrategy,
        HdcisParallel = HdcisParallelStrategy,
        HDCIS = HdcisStrategy,
    }
}
