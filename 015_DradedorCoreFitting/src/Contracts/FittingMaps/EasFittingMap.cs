/*
 * Extends the general fitting map with extra settings: a cutoff frequency with a flag for how it
 * is used, volume limits, a gain factor and a list of acoustic channels. Construction always runs
 * the base constructor first, which validates and stores the shared data. Only after that does it
 * check that the processor accepts an EasFittingMap and store the extra values. All state is set
 * once and exposed read-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Constraints;
using Dradedor.Core.Fitting.Contracts.Audiograms;
using Dradedor.Core.Fitting.Contracts.ElectrodeChannels;
using Dradedor.Core.Fitting.Contracts.FittingMaps.Maplaws;
using Dradedor.Core.Fitting.Contracts.FittingMaps.Strategies;
using Dradedor.Core.Fitting.HardwareDescriptions;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Fitting.Contracts.FittingMaps
{
  public class EasFittingMap : FittingMap
  {
    /// <summary>
    /// Creates a map with a fresh random identity and forwards every other argument unchanged to
    /// the identity-taking overload, which is the one to use when an existing identity must be
    /// kept.
    /// </summary>
    public EasFittingMap(
      HardwareDescription hardwareDescription,
      string name,
      Optional<InitialMclSource> initialMclSource,
      Optional<IftMeasurement> iftMeasurement,
      Volume volume,
      double? thrToMclLockPercentage,
      Strategy strategy,
      bool isComplianceFactorAutoAdjusted,
      double complianceFactor,
      FrequencyBandDistributionType frequencyBandDistributionType,
      Maplaw maplaw,
      double compressionRatio,
      IReadOnlyList<FittingChannel> fittingChannels,
      IReadOnlyCollection<DisabledElectrodeChannel> disabledElectrodeChannels,
      Audiogram audiogram,
      IReadOnlyDictionary<byte, double> otoplanContacts,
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
      DateTime lastModificationTime
      )
      : this(
        Guid.NewGuid(),
        hardwareDescription,
        name,
        initialMclSource,
        iftMeasurement,
        volume,
        thrToMclLockPercentage,
        strategy,
        isComplianceFactorAutoAdjusted,
        complianceFactor,
        frequencyBandDistributionType,
        maplaw,
        compressionRatio,
        fittingChannels,
        disabledElectrodeChannels,
        audiogram,
        otoplanContacts,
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
        lastModificationTime
        ) { }

    /// <summary>
    /// Unlike the base, it takes a plain Audiogram, which is passed on where the base expects
    /// Optional&lt;Audiogram&gt;. The base call runs all compression ratio and electrode array
    /// checks before this body executes.
    /// </summary>
    public EasFittingMap(
      Guid identity,
      HardwareDescription hardwareDescription,
      string name,
      Optional<InitialMclSource> initialMclSource,
      Optional<IftMeasurement> iftMeasurement,
      Volume volume,
      double? thrToMclLockPercentage,
      Strategy strategy,
      bool isComplianceFactorAutoAdjusted,
      double complianceFactor,
      FrequencyBandDistributionType frequencyBandDistributionType,
      Maplaw maplaw,
      double compressionRatio,
      IReadOnlyList<FittingChannel> fittingChannels,
      IReadOnlyCollection<DisabledElectrodeChannel> disabledElectrodeChannels,
      Audiogram audiogram,
      IReadOnlyDictionary<byte, double> otoplanContacts,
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
      DateTime lastModificationTime
      )
      : base(
        identity,
        hardwareDescription,
        name,
        initialMclSource,
        iftMeasurement,
        volume,
        thrToMclLockPercentage,
        strategy,
        isComplianceFactorAutoAdjusted,
        complianceFactor,
        frequencyBandDistributionType,
        maplaw,
        compressionRatio,
        fittingChannels,
        disabledElectrodeChannels,
        audiogram,
        otoplanContacts,
        lastModifiedBy,
        creationTime,
        lastModificationTime
        )
    {
      // Runs after the base constructor, so an unsupported processor is only checked once the
      // shared checks have passed; an exception here still stops the whole object from being
      // created.
      ProcessorConstraints.ValidateProcessorForEasFittingMap(hardwareDescription.Processor);
      CutoffFrequency = cutoffFrequency;
      IsCutoffFrequencyUsedAsMinimum = isCutoffFrequencyUsedAsMinimum;
      MinimumLowerVolume = minimumLowerVolume;
      MaximumUpperVolume = maximumUpperVolume;
      GainFactor = gainFactor;
      MinimumVolume = minimumVolume;
      MaximumVolume = maximumVolume;
      // Copies the list into a new array so later changes to the caller's list do not reach the
      // map.
      AcousticChannels = acousticChannels.ToArray();
    }

    /// <summary>
    /// Stored as given, alongside the flag below; neither value is checked here.
    /// </summary>
    public int CutoffFrequency { get; }

    public bool IsCutoffFrequencyUsedAsMinimum { get; }

    /// <summary>
    /// The four volume limits are stored without being compared to each other or to the base
    /// Volume.
    /// </summary>
    public int MinimumLowerVolume { get; }

    public int MaximumUpperVolume { get; }

    public double GainFactor { get; }

    public int MinimumVolume { get; }

    public int MaximumVolume { get; }

    public IReadOnlyList<AcousticChannel> AcousticChannels { get; }
  }
}
