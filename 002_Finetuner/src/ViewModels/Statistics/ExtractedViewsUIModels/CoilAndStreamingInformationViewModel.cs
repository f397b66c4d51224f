/*
 * Holds a read-only snapshot of coil and streaming statistics: time disconnected from the implant,
 * average coil-off events per day, and total streaming time over the audio link and over cable.
 * All four values are fixed by the constructor.
 */
using Welsarex.Core.Data;
using System;

namespace Finetuner.ViewModels.Statistics.ExtractedViewsUIModels
{
    public class CoilAndStreamingInformationViewModel : BaseModel
    {
        public CoilAndStreamingInformationViewModel(TimeSpan disconnectedFromImplant,
                                                    double coilOffEventsAveragePerDay,
                                                    TimeSpan totalStreamingOverAudioLinkUsage,
                                                    TimeSpan totalStreamingOverCableUsage)
        {
            DisconnectedFromImplant = disconnectedFromImplant;
            CoilOffEventsAveragePerDay = coilOffEventsAveragePerDay;
            TotalStreamingOverAudioLinkUsage = totalStreamingOverAudioLinkUsage;
            TotalStreamingOverCableUsage = totalStreamingOverCableUsage;
        }

        public TimeSpan DisconnectedFromImplant { get; } = TimeSpan.Zero;

        /// <summary>
        /// This is a per-day average stored as a double, while the other three values are TimeSpan
        /// durations.
        /// </summary>
        public double CoilOffEventsAveragePerDay { get; }

        public TimeSpan TotalStreamingOverAudioLinkUsage { get; } = TimeSpan.Zero;

        public TimeSpan TotalStreamingOverCableUsage { get; } = TimeSpan.Zero;
    }
}
