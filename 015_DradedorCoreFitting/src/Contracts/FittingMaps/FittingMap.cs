/*
 * Holds one complete fitting map: hardware, name, loudness and strategy settings, per-channel
 * stimulation and frequency bands, disabled channels, optional measurement and audiogram data, and
 * modification metadata. The main constructor validates the inputs against the processor and
 * electrode array before assigning anything, so a check that throws leaves no object behind.
 * Collections are copied into arrays or a dictionary, and every property is read-only, so a map
 * does not change after construction. The frequency range values are recomputed from the channels
 * on each read.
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
  public partial class FittingMap
  {
    /// <summary>
    /// Generates a new random identity and delegates to the main constructor with all other
    /// arguments unchanged.
    /// </summary>
    public FittingMap(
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
      Optional<Audiogram> audiogram,
      IReadOnlyDictionary<byte, double> otoplanContacts,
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
        lastModifiedBy,
        creationTime,
        lastModificationTime
        ) { }

    /// <summary>
    /// Validation order: first the compression ratio against the processor. Then the channels,
    /// initial MCL charges, IFT results and Otoplan contacts are checked against the electrode
    /// array. A check that throws stops construction, and the later checks do not run.
    /// </summary>
    public FittingMap(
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
      Optional<Audiogram> audiogram,
      IReadOnlyDictionary<byte, double> otoplanContacts,
      ProductInformation lastModifiedBy,
      DateTime creationTime,
      DateTime lastModificationTime
      )
    {
      ProcessorConstraints.ValidateCompressionRatio(hardwareDescription.Processor, compressionRatio);
      ElectrodeArrayConstraints.ValidateChannels(hardwareDescription.ElectrodeArray, fittingChannels, disabledElectrodeChannels);
      ElectrodeArrayConstraints.ValidateInitialMclCharges(hardwareDescription.ElectrodeArray, initialMclSource);
      ElectrodeArrayConstraints.ValidateIftMeasurementResults(hardwareDescription.ElectrodeArray, iftMeasurement);
      // Takes the distribution type as well as the contacts, so the same contacts are judged
      // together with the chosen distribution type.
      ElectrodeArrayConstraints.ValidateOtoplanContacts(hardwareDescription.ElectrodeArray, frequencyBandDistributionType, otoplanContacts);
      Identity = identity;
      HardwareDescription = hardwareDescription;
      Name = name;
      InitialMclSource = initialMclSource;
      IftMeasurement = iftMeasurement;
      Volume = volume;
      ThrToMclLockPercentage = thrToMclLockPercentage;
      Strategy = strategy;
      IsComplianceFactorAutoAdjusted = isComplianceFactorAutoAdjusted;
      ComplianceFactor = complianceFactor;
      FrequencyBandDistributionType = frequencyBandDistributionType;
      Maplaw = maplaw;
      CompressionRatio = compressionRatio;
      // Copies the caller's channel and disabled channel collections so the map keeps its own
      // snapshot.
      FittingChannels = fittingChannels.ToArray();
      DisabledElectrodeChannels = disabledElectrodeChannels.ToArray();
      Audiogram = audiogram;
      // Builds a new dictionary with the same entries; keys cannot collide because they come from
      // an existing dictionary.
      OtoplanContacts = otoplanContacts.ToDictionary(c => c.Key, c => c.Value);
      LastModifiedBy = lastModifiedBy;
      CreationTime = creationTime;
      LastModificationTime = lastModificationTime;
    }

    public Guid Identity { get; }

    /// <summary>
    /// Internal, so only code in the same assembly can read the hardware description after
    /// construction.
    /// </summary>
    internal HardwareDescription HardwareDescription { get; }

    public string Name { get; }

    public Optional<InitialMclSource> InitialMclSource { get; }

    public Optional<IftMeasurement> IftMeasurement { get; }

    public double? ThrToMclLockPercentage { get; }

    public bool IsComplianceFactorAutoAdjusted { get; }

    public double ComplianceFactor { get; }

    /// <summary>
    /// Always 1.0; it does not depend on any constructor argument.
    /// </summary>
    public double ComplianceLimitSafetyFactor => 1.0; // currently constant for all sound processors

    public Volume Volume { get; }

    public Strategy Strategy { get; }

    public FrequencyBandDistributionType FrequencyBandDistributionType { get; }

    public Maplaw Maplaw { get; }

    public double CompressionRatio { get; }

    public IReadOnlyList<FittingChannel> FittingChannels { get; }

    public IReadOnlyCollection<DisabledElectrodeChannel> DisabledElectrodeChannels { get; }

    /// <summary>
    /// Computed on every read from the channels; LINQ Min throws InvalidOperationException if
    /// FittingChannels is empty. Example: bands 250–500 and 500–1000 give 250 here and 1000 from
    /// MaximumOfUpperFrequencies.
    /// </summary>
    public double MinimumOfLowerFrequencies => FittingChannels.Min(c => c.FrequencyBand.LowerFrequency);

    public double MaximumOfUpperFrequencies => FittingChannels.Max(c => c.FrequencyBand.UpperFrequency);

    public Optional<Audiogram> Audiogram { get; }

    public IReadOnlyDictionary<byte, double> OtoplanContacts { get; }

    public ProductInformation LastModifiedBy { get; }

    public DateTime CreationTime { get; }

    /// <summary>
    /// Both timestamps are stored as given; nothing here compares creation time with the last
    /// modification time.
    /// </summary>
    public DateTime LastModificationTime { get; }
  }
}
