/*
 * Int-backed AMS NR modes: Off 0, On 1 and SyncToAsicNr 2.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum AmsNrOperationMode : int
    {
        Off = 0,
        On = 1,
        SyncToAsicNr = 2
    }
}
