/*
 * Int-backed Stm dataword protocol codes numbered 0 to 5 without gaps, with Dp40X first.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum StmDatawordProtocol : int
    {
        Dp40X = 0,
        Dp40C = 1,
        Dp40Plus = 2,
        Dp40PlusPlus = 3,
        Dp40PlusPlusExtended = 4,
        Dp40PlusPlusModified = 5
    }
}
