/*
 * Int-backed Wnr modes: Off 0, Mild 1 and Strong 2.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum WnrMode : int
    {
        Off = 0,
        Mild = 1,
        Strong = 2
    }
}
