/*
 * Int-backed Zc signal event modes: Onset 0, HighAmplitude 1 and OnsetHighAmplitude 2.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum ZcSignalEventMode : int
    {
        Onset = 0,
        HighAmplitude = 1,
        OnsetHighAmplitude = 2
    }
}
