/*
 * Int-backed maplaw operation modes numbered 0 to 7 without gaps, with Isophone1 first and Legacy
 * last.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum MapMaplawOperationMode : int
    {
        Isophone1 = 0,
        Isophone2 = 1,
        Isophone2Fft = 2,
        Preemphasis = 3,
        Preemphasis1 = 4,
        Preemphasis2 = 5,
        SShaped = 6,
        Legacy = 7
    };
}
