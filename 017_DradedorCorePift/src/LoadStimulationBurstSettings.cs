/*
 * Immutable set of load stimulation burst parameters, given once through the constructor and held
 * by PiftSingleVoltageSetup. It has value equality, so two separately built instances with the
 * same parameters compare as equal. The == and != operators and Equals each compare field by
 * field, and GetHashCode mixes the fields that Equals checks, so instances that Equals treats as
 * equal hash alike and can serve as dictionary keys.
 */
using Dradedor.Core.CommonTypes;

namespace Dradedor.Core.Pift
{
    public class LoadStimulationBurstSettings
    {
        public short SdataPhaseLowDuringRecording { get; }
        public short InterSequenceGap { get; }
        public int Duration { get; }
        public PulseShape StimulationPulseShape { get; }
        public PulsePolarity StimulationPulsePhaseSign { get; }
        public byte StimulationChannelAddress { get; }
        public short NumberOfLoadStimulationBurstPulseRepetitions { get; }
        public short InterPulseInterval { get; }
        public short PostBurstGap { get; }

        public LoadStimulationBurstSettings(short sdataPhaseLowDuringRecording, short interSequenceGap, PulseShape stimulationPulseShape, PulsePolarity stimulationPulsePhaseSign, byte stimulationChannelAddress, short numberOfLoadStimulationBurstPulseRepetitions, short interPulseInterval, short postBurstGap)
        {
            SdataPhaseLowDuringRecording = sdataPhaseLowDuringRecording;
            InterSequenceGap = interSequenceGap;
            StimulationPulseShape = stimulationPulseShape;
            StimulationPulsePhaseSign = stimulationPulsePhaseSign;
            StimulationChannelAddress = stimulationChannelAddress;
            NumberOfLoadStimulationBurstPulseRepetitions = numberOfLoadStimulationBurstPulseRepetitions;
            InterPulseInterval = interPulseInterval;
            PostBurstGap = postBurstGap;
        }

        /// <summary>
        /// Both null compares equal, exactly one null compares unequal, and two instances are equal
        /// when all eight constructor-set parameters match; the is not null patterns keep this from
        /// calling itself. Example: two instances differing only in PostBurstGap, 10 versus 12, are
        /// unequal.
        /// </summary>
        public static bool operator ==(LoadStimulationBurstSettings settings1, LoadStimulationBurstSettings settings2)
        {
            if (settings1 is not null && settings2 is not null)
            {
                return
                    settings1.SdataPhaseLowDuringRecording == settings2.SdataPhaseLowDuringRecording &&
                    settings1.InterSequenceGap == settings2.InterSequenceGap &&
                    settings1.StimulationPulseShape == settings2.StimulationPulseShape &&
                    settings1.StimulationPulsePhaseSign == settings2.StimulationPulsePhaseSign &&
                    settings1.StimulationChannelAddress == settings2.StimulationChannelAddress &&
                    settings1.NumberOfLoadStimulationBurstPulseRepetitions == settings2.NumberOfLoadStimulationBurstPulseRepetitions &&
                    settings1.InterPulseInterval == settings2.InterPulseInterval &&
                    settings1.PostBurstGap == settings2.PostBurstGap;
            }
            return settings1 is null && settings2 is null;
        }

        /// <summary>
        /// Defined as the negation of == so the two operators always agree, including for null
        /// operands.
        /// </summary>
        public static bool operator !=(LoadStimulationBurstSettings settings1, LoadStimulationBurstSettings settings2)
        {
            return !(settings1 == settings2);
        }

        /// <summary>
        /// Returns false for null or any object that is not this type, then compares each property
        /// in turn, stopping at the first mismatch.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is LoadStimulationBurstSettings loadStimulationBurstSettings
                && SdataPhaseLowDuringRecording == loadStimulationBurstSettings.SdataPhaseLowDuringRecording
                && InterSequenceGap == loadStimulationBurstSettings.InterSequenceGap
                && Duration == loadStimulationBurstSettings.Duration
                && StimulationPulseShape == loadStimulationBurstSettings.StimulationPulseShape
                && StimulationPulsePhaseSign == loadStimulationBurstSettings.StimulationPulsePhaseSign
                && StimulationChannelAddress == loadStimulationBurstSettings.StimulationChannelAddress
                && NumberOfLoadStimulationBurstPulseRepetitions == loadStimulationBurstSettings.NumberOfLoadStimulationBurstPulseRepetitions
                && InterPulseInterval == loadStimulationBurstSettings.InterPulseInterval
                && PostBurstGap == loadStimulationBurstSettings.PostBurstGap;
        }

        /// <summary>
        /// Starts from a fixed seed and, for each property in the same order as Equals, multiplies
        /// the running value by -1521134295 and adds the property's hash; int arithmetic wraps on
        /// overflow in the default unchecked context. Because each step multiplies before adding, a
        /// property's position affects the result, so reordering these lines changes every hash.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = -1859029987;
            hashCode = hashCode * -1521134295 + SdataPhaseLowDuringRecording.GetHashCode();
            hashCode = hashCode * -1521134295 + InterSequenceGap.GetHashCode();
            hashCode = hashCode * -1521134295 + Duration.GetHashCode();
            hashCode = hashCode * -1521134295 + StimulationPulseShape.GetHashCode();
            hashCode = hashCode * -1521134295 + StimulationPulsePhaseSign.GetHashCode();
            hashCode = hashCode * -1521134295 + StimulationChannelAddress.GetHashCode();
            hashCode = hashCode * -1521134295 + NumberOfLoadStimulationBurstPulseRepetitions.GetHashCode();
            hashCode = hashCode * -1521134295 + InterPulseInterval.GetHashCode();
            hashCode = hashCode * -1521134295 + PostBurstGap.GetHashCode();
            return hashCode;
        }
    }
}
