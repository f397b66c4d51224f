namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    /// <summary>
    /// Describes how sensitive the initial onset of signal event detect algorithm is to newly-begun signal
    /// activity and therefore how likely it is to record that activity as the beginning of a signal event.
    /// </summary>
    public enum ZcSignalEventOnsetThreshold
    {
        /// <summary>A low level of onset threshold.</summary>
        Low,

        /// <summary>The middle tier of onset thresholds.</summary>
        Middle,

        /// <summary>The high tier of onset threshold.</summary>
        High,
    }
}
