/*
 * A fitting map that adds audiogram, cutoff frequency, two volume ranges, a gain factor and
 * acoustic channels to the data held by FittingMap. The first constructor only generates a new
 * identity with Guid.NewGuid and forwards every argument to the second. The second passes the
 * shared arguments to the base constructor and then stores the extra ones. Of the extra values,
 * only the acoustic channel list is copied. None of them is range-checked, so a minimum above its
 * maximum is kept as is.
 */
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Fitting.Contracts.Audiograms;
using Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps.Maplaws;
using Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps.Strategies;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions;
using Dradedor.Legacy.Core.Utility.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps
{
    /// <summary>
    /// Every property declared here is get-only and set once in the identity-taking constructor, so
    /// changing a value means building a new map.
    /// </summary>
    public class EasFittingMap : FittingMap
    {
        /// <summary>
        /// Prompts a creation of a new <see cref="EasFittingMap"/> instance with generated identity. 
        /// </summary>
        public EasFittingMap(
            HardwareDescription hardwareDescription,
            string name,
            InitialMclSourceType? initialMclSourceType,
            Optional<IftMeasurement> iftMeasurement,
            Volume volume,
            double? thrToMclLockPercentage,
            StrategyBase strategy,
            bool isComplianceFactorAutoAdjusted,
            double complianceFactor,
            FrequencyBandDistribution frequencyBandDistribution,
            MaplawBase maplaw,
            double compressionRatio,
            IReadOnlyList<FittingChannel> fittingChannels,
            Audiogram audiogram,
            int cutoffFrequency,
            bool isCutoffFrequencyUsedAsMinimum,
            int minimumLowerVolume,
            int maximumUpperVolume,
            double gainFactor,
            int minimumVolume,
            int maximumVolume,
            IReadOnlyList<AcousticChannel> acousticChannels,
            ProductInformation lastModifiedBy,
            DateTime creationTime,
            DateTime lastModificationTime)
            : this(
                  Guid.NewGuid(),
                  hardwareDescription,
                  name,
                  initialMclSourceType,
                  iftMeasurement,
                  volume,
                  thrToMclLockPercentage,
                  strategy,
                  isComplianceFactorAutoAdjusted,
                  complianceFactor,
                  frequencyBandDistribution,
                  maplaw,
                  compressionRatio,
                  fittingChannels,
                  audiogram,
                  cutoffFrequency,
                  isCutoffFrequencyUsedAsMinimum,
                  minimumLowerVolume,
                  maximumUpperVolume,
                  gainFactor,
                  minimumVolume,
                  maximumVolume,
                  acousticChannels,
                  lastModifiedBy,
                  creationTime,
                  lastModificationTime)
        {
        }

        /// <summary>
        /// Creates a new <see cref="EasFittingMap"/> instance with given required data.
        /// </summary>
        public EasFittingMap(
            Guid identity,
            HardwareDescription hardwareDescription,
            string name,
            InitialMclSourceType? initialMclSourceType,
            Optional<IftMeasurement> iftMeasurement,
            Volume volume,
            double? thrToMclLockPercentage,
            StrategyBase strategy,
            bool isComplianceFactorAutoAdjusted,
            double complianceFactor,
            FrequencyBandDistribution frequencyBandDistribution,
            MaplawBase maplaw,
            double compressionRatio,
            IReadOnlyList<FittingChannel> fittingChannels,
            Audiogram audiogram,
            int cutoffFrequency,
            bool isCutoffFrequencyUsedAsMinimum,
            int minimumLowerVolume,
            int maximumUpperVolume,
            double gainFactor,
            int minimumVolume,
            int maximumVolume,
            IReadOnlyList<AcousticChannel> acousticChannels,
            ProductInformation lastModifiedBy,
            DateTime creationTime,
            DateTime lastModificationTime)
            : base(
                  identity,
                  hardwareDescription,
                  name,
                  initialMclSourceType,
                  iftMeasurement,
                  volume,
                  thrToMclLockPercentage,
                  strategy,
                  isComplianceFactorAutoAdjusted,
                  complianceFactor,
                  frequencyBandDistribution,
                  maplaw,
                  compressionRatio,
                  fittingChannels,
                  lastModifiedBy,
                  creationTime,
                  lastModificationTime)
        {
            // These assignments run after the base constructor has finished with the shared
            // arguments. An exception from the base therefore leaves none of these set.
            Audiogram = audiogram;
            // The cutoff and its flag are stored side by side with no check between them; the flag
            // only records how CutoffFrequency is meant to be used.
            CutoffFrequency = cutoffFrequency;
            IsCutoffFrequencyUsedAsMinimum = isCutoffFrequencyUsedAsMinimum;
            // This lower/upper pair is separate from the MinimumVolume/MaximumVolume pair below.
            // Both pairs are stored unchanged and are not compared with each other.
            MinimumLowerVolume = minimumLowerVolume;
            MaximumUpperVolume = maximumUpperVolume;
            // Stored as given; zero or negative factors are not rejected.
            GainFactor = gainFactor;
            MinimumVolume = minimumVolume;
            MaximumVolume = maximumVolume;
            // ToArray copies the caller's list, so later changes to that list do not reach this
            // map. A null list throws ArgumentNullException here, after the base constructor has
            // already run.
            AcousticChannels = acousticChannels.ToArray();
        }

        /// <summary>
        /// Stored directly, with no null check and no copy step.
        /// </summary>
        public Audiogram Audiogram { get; }

        public int CutoffFrequency { get; }

        public bool IsCutoffFrequencyUsedAsMinimum { get; }

        public int MinimumLowerVolume { get; }

        public int MaximumUpperVolume { get; }

        public double GainFactor { get; }

        public int MinimumVolume { get; }

        public int MaximumVolume { get; }

        /// <summary>
        /// Exposes the copied array as IReadOnlyList, so callers cannot add, remove or replace
        /// channels through it without casting back to an array.
        /// </summary>
        public IReadOnlyList<AcousticChannel> AcousticChannels { get; }
    }
}
