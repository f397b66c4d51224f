/*
 * Int-backed NR switch with Off as 0 and On as 1.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum NrOperationMode : int
    {
        Off = 0,
        On = 1
    }
}
