/*
 * Mutable, unvalidated settings for a continuous measurement: signal range, polarity, current
 * range, step count, duration and the stimulating and recording channels.
 */
using Dradedor.Core.CommonTypes;

namespace Dradedor.Core.Pift
{
    public class PiftContinuousSetup
    {
        public TelemetrySignalRange SignalRange { get; set; }

        public PulsePolarity Polarity { get; set; }

        public int CurrentRange { get; set; }

        public int Steps { get; set; }

        public int Duration { get; set; }

        public int StimulatingChannel { get; set; }

        public int RecordingChannel { get; set; }
    }
}
