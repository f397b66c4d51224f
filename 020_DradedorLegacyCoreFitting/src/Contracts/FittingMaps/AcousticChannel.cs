/*
 * Immutable per-channel acoustic settings: the constructor copies its eleven arguments into
 * get-only properties, and EasFittingMap holds a list of these. Nothing is validated here, so
 * range checks and the ordering of thresholds, gains and output limits must happen before
 * construction.
 */
namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps
{
    public class AcousticChannel
    {
        /// <summary>
        /// Every argument is stored as given. Zero or negative times, ratios of zero and an
        /// expansion threshold above the compression threshold are all accepted.
        /// </summary>
        public AcousticChannel(
            double centerFrequency,
            int attackTimeMilliseconds,
            int releaseTimeMilliseconds,
            int expansionThreshold,
            double expansionRatio,
            int gain,
            int targetGain,
            int desiredGain,
            int compressionThreshold,
            double compressionRatio,
            int maximumOutput)
        {
            CenterFrequency = centerFrequency;
            AttackTimeMilliseconds = attackTimeMilliseconds;
            ReleaseTimeMilliseconds = releaseTimeMilliseconds;
            ExpansionThreshold = expansionThreshold;
            ExpansionRatio = expansionRatio;
            Gain = gain;
            TargetGain = targetGain;
            DesiredGain = desiredGain;
            CompressionThreshold = compressionThreshold;
            CompressionRatio = compressionRatio;
            MaximumOutput = maximumOutput;
        }

        /// <summary>
        /// Frequency and the two ratios are doubles, while thresholds, gains and output are whole
        /// integers.
        /// </summary>
        public double CenterFrequency { get; }

        public int AttackTimeMilliseconds { get; }

        public int ReleaseTimeMilliseconds { get; }

        public int ExpansionThreshold { get; }

        public double ExpansionRatio { get; }

        public int Gain { get; }

        public int TargetGain { get; }

        public int DesiredGain { get; }

        public int CompressionThreshold { get; }

        public double CompressionRatio { get; }

        public int MaximumOutput { get; }
    }
}
