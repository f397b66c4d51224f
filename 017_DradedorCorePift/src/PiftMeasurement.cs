namespace Dradedor.Core.Pift
{
    /// <summary>
    /// The load stimulation burst a PIFT voltage measurement selects (its SelectLoadStimulationBurst value).
    /// </summary>
    public enum PiftMeasurement : byte
    {
        LowLoad = 1,
        HighLoad = 2
    }
}
