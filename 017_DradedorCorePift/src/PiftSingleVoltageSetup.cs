/*
 * Immutable measurement setup with value equality, in which an optional load stimulation burst is
 * selected by a byte and described by its settings. The public constructor enforces that a
 * selected burst comes with settings. FromSignalRange clones an existing setup with only the
 * signal range replaced, so one base setup can be reused for each range. The ==, != and Equals
 * members compare all nine properties, and GetHashCode mixes the same nine.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Utility.Common;
using System;
using System.Collections.Generic;

namespace Dradedor.Core.Pift
{
    /// <summary>
    /// Defines a setup for a implant threshold measurement.
    /// It contains all required information to measure one value for each channel
    /// that is enabled in <seealso cref="TelemetrySignalRange"/>.
    /// </summary>
    public class PiftSingleVoltageSetup
    {
        /// <summary>
        /// Selection and settings are checked as a pair: a non-null selection with null settings
        /// throws InvalidOperationException before any property is set, while settings without a
        /// selection are accepted and stored. Example: selectLoadStimulationBurst 2 with no
        /// settings throws; leaving both at null builds a setup without a burst.
        /// </summary>
        public PiftSingleVoltageSetup(
            TelemetrySignalRange signalRange,
            PulsePolarity pulsePolarity,
            int currentRange,
            int currentStep,
            int duration,
            int stimulatingChannel,
            int recordingChannel,
            byte? selectLoadStimulationBurst = null,
            LoadStimulationBurstSettings loadStimulationBurstSettings = null)
        {
            if (selectLoadStimulationBurst != null && loadStimulationBurstSettings == null)
                throw new InvalidOperationException("If load stimulation bursts are enabled, then settings needs to be provided.");

            SelectLoadStimulationBurst = selectLoadStimulationBurst;
            // Stored through an implicit conversion to Optional<LoadStimulationBurstSettings>.
            LoadStimulationBurstSettings = loadStimulationBurstSettings;

            SignalRange = signalRange;
            PulsePolarity = pulsePolarity;
            CurrentRange = currentRange;
            CurrentStep = currentStep;
            Duration = duration;
            StimulatingChannel = stimulatingChannel;
            RecordingChannel = recordingChannel;
        }

        /// <summary>
        /// Throws NullReferenceException for a null setup, since the private constructor reads its
        /// properties directly.
        /// </summary>
        public static PiftSingleVoltageSetup FromSignalRange(PiftSingleVoltageSetup piftSingleVoltageSetup, TelemetrySignalRange signalRange)
        {
            return new PiftSingleVoltageSetup(piftSingleVoltageSetup, signalRange);
        }

        /// <summary>
        /// Copies every property except SignalRange and skips the burst check, which the source
        /// setup already passed when it was built.
        /// </summary>
        private PiftSingleVoltageSetup(
            PiftSingleVoltageSetup piftSingleVoltageSetup,
            TelemetrySignalRange signalRange)
        {
            SignalRange = signalRange;
            PulsePolarity = piftSingleVoltageSetup.PulsePolarity;
            CurrentRange = piftSingleVoltageSetup.CurrentRange;
            CurrentStep = piftSingleVoltageSetup.CurrentStep;
            Duration = piftSingleVoltageSetup.Duration;
            StimulatingChannel = piftSingleVoltageSetup.StimulatingChannel;
            RecordingChannel = piftSingleVoltageSetup.RecordingChannel;
            SelectLoadStimulationBurst = piftSingleVoltageSetup.SelectLoadStimulationBurst;
            LoadStimulationBurstSettings = piftSingleVoltageSetup.LoadStimulationBurstSettings;
        }

        public TelemetrySignalRange SignalRange { get; }

        public PulsePolarity PulsePolarity { get; }

        public int CurrentRange { get; }

        public int CurrentStep { get; }

        public int Duration { get; }

        public int StimulatingChannel { get; }

        public int RecordingChannel { get; }

        public byte? SelectLoadStimulationBurst { get; }

        public Optional<LoadStimulationBurstSettings> LoadStimulationBurstSettings { get; }

        /// <summary>
        /// Both null are equal and one null is unequal; otherwise all nine properties must match,
        /// with the nullable selection equal when both are null or both hold the same byte. The is
        /// not null patterns keep this from calling itself.
        /// </summary>
        public static bool operator ==(PiftSingleVoltageSetup setup1, PiftSingleVoltageSetup setup2)
        {
            if (setup1 is not null && setup2 is not null)
            {
                return
                    setup1.SignalRange == setup2.SignalRange &&
                    setup1.PulsePolarity == setup2.PulsePolarity &&
                    setup1.CurrentRange == setup2.CurrentRange &&
                    setup1.CurrentStep == setup2.CurrentStep &&
                    setup1.Duration == setup2.Duration &&
                    setup1.StimulatingChannel == setup2.StimulatingChannel &&
                    setup1.RecordingChannel == setup2.RecordingChannel &&
                    setup1.SelectLoadStimulationBurst == setup2.SelectLoadStimulationBurst &&
                    setup1.LoadStimulationBurstSettings == setup2.LoadStimulationBurstSettings;
            }
            return setup1 is null && setup2 is null;
        }

        public static bool operator !=(PiftSingleVoltageSetup setup1, PiftSingleVoltageSetup setup2)
        {
            return !(setup1 == setup2);
        }

        /// <summary>
        /// Returns false for null or other types; the settings are compared through the default
        /// equality comparer for Optional.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is PiftSingleVoltageSetup piftSingleVoltageSetup
                && SignalRange == piftSingleVoltageSetup.SignalRange
                && PulsePolarity == piftSingleVoltageSetup.PulsePolarity
                && CurrentRange == piftSingleVoltageSetup.CurrentRange
                && CurrentStep == piftSingleVoltageSetup.CurrentStep
                && Duration == piftSingleVoltageSetup.Duration
                && StimulatingChannel == piftSingleVoltageSetup.StimulatingChannel
                && RecordingChannel == piftSingleVoltageSetup.RecordingChannel
                && SelectLoadStimulationBurst == piftSingleVoltageSetup.SelectLoadStimulationBurst
                && EqualityComparer<Optional<LoadStimulationBurstSettings>>.Default.Equals(LoadStimulationBurstSettings, piftSingleVoltageSetup.LoadStimulationBurstSettings);
        }

        /// <summary>
        /// Uses the same multiply-and-add mixing as LoadStimulationBurstSettings over the same nine
        /// properties that Equals checks; a null selection contributes 0, the hash of an empty
        /// Nullable.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 1739528591;
            hashCode = hashCode * -1521134295 + SignalRange.GetHashCode();
            hashCode = hashCode * -1521134295 + PulsePolarity.GetHashCode();
            hashCode = hashCode * -1521134295 + CurrentRange.GetHashCode();
            hashCode = hashCode * -1521134295 + CurrentStep.GetHashCode();
            hashCode = hashCode * -1521134295 + Duration.GetHashCode();
            hashCode = hashCode * -1521134295 + StimulatingChannel.GetHashCode();
            hashCode = hashCode * -1521134295 + RecordingChannel.GetHashCode();
            hashCode = hashCode * -1521134295 + SelectLoadStimulationBurst.GetHashCode();
            hashCode = hashCode * -1521134295 + LoadStimulationBurstSettings.GetHashCode();
            return hashCode;
        }
    }
}
