/*
 * Int-backed Stm NofM modes: Normal 0 and PreferLfChs 1.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum StmNofMMode : int
    {
        Normal = 0,
        PreferLfChs = 1
    }
}
