/*
 * Holds one fitting map as an immutable record: hardware description, name, initial MCL source,
 * optional IFT measurement, volume, THR-to-MCL lock percentage, strategy, compliance factor,
 * frequency bands, map law, compression ratio, per-channel fitting data and modification metadata.
 * The shorter constructor draws a fresh identity with Guid.NewGuid and passes everything on to the
 * full constructor. The full constructor checks the compression ratio against the processor and
 * the number of fitting channels against the electrode array before setting anything, so a map
 * that fails either check is never created. Only these two values are validated here; the rest are
 * stored as given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps.Maplaws;
using Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps.Strategies;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions.Constraints;
using Dradedor.Legacy.Core.Utility.Common;
using Dradedor.Legacy.Core.CommonTypes;

namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps
{
    public class FittingMap
    {
        /// <summary>
        /// Always assigns a new identity; to keep a known identity, call the full constructor,
        /// which takes it as its first argument.
        /// </summary>
        public FittingMap(
            HardwareDescription hardwareDescription, 
            String name, 
            InitialMclSourceType? initialMclSourceType, 
            Optional<IftMeasurement> iftMeasurement,
            Volume volume,
            Double? thrToMclLockPercentage, 
            StrategyBase strategy, 
            Boolean isComplianceFactorAutoAdjusted, 
            Double complianceFactor,
            FrequencyBandDistribution frequencyBandDistribution, 
            MaplawBase maplaw, 
            Double compressionRatio, 
            IReadOnlyList<FittingChannel> fittingChannels, 
            ProductInformation lastModifiedBy,
            DateTime creationTime, 
            DateTime lastModificationTime) :
            this(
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
                lastModifiedBy, 
                creationTime, 
                lastModificationTime) {}

        public FittingMap(
            Guid identity, 
            HardwareDescription hardwareDescription, 
            String name, 
            InitialMclSourceType? initialMclSourceType, 
            Optional<IftMeasurement> iftMeasurement, 
            Volume volume,
            Double? thrToMclLockPercentage, 
            StrategyBase strategy,
            Boolean isComplianceFactorAutoAdjusted, 
            Double complianceFactor,
            FrequencyBandDistribution frequencyBandDistribution, 
            MaplawBase maplaw, 
            Double compressionRatio, 
            IReadOnlyList<FittingChannel> fittingChannels, 
            ProductInformation lastModifiedBy,
            DateTime creationTime, 
            DateTime lastModificationTime)
        {
            // Both checks come before the assignments; for example, a fitting channel count the
            // electrode array rejects throws here and leaves no partly built map.
            ProcessorConstraints.ValidateCompressionRatio(hardwareDescription.Processor, compressionRatio);
            ElectrodeArrayConstraints.ValidateNumberOfFittingChannels(hardwareDescription.ElectrodeArray, fittingChannels.Count);
            Identity = identity;
            HardwareDescription = hardwareDescription;
            Name = name;
            InitialMclSourceType = initialMclSourceType;
            IftMeasurement = iftMeasurement;
            Volume = volume;
            ThrToMclLockPercentage = thrToMclLockPercentage;
            Strategy = strategy;
            IsComplianceFactorAutoAdjusted = isComplianceFactorAutoAdjusted;
            ComplianceFactor = complianceFactor;
            FrequencyBandDistribution = frequencyBandDistribution;
            Maplaw = maplaw;
            CompressionRatio = compressionRatio;
            // Copying into an array means later changes to the caller's list do not change
            // FittingChannels.
            FittingChannels = fittingChannels.ToArray();
            LastModifiedBy = lastModifiedBy;
            CreationTime = creationTime;
            LastModificationTime = lastModificationTime;            
        }

        public Guid Identity { get; }
        /// <summary>
        /// Internal, so only this assembly can see the hardware the compression ratio and channel
        /// count were checked against.
        /// </summary>
        internal HardwareDescription HardwareDescription { get; }
        public String Name { get; }
        /// <summary>
        /// Nullable; the constructor passes null through unchanged, so readers must handle a map
        /// with no source type.
        /// </summary>
        public InitialMclSourceType? InitialMclSourceType { get; }
        public Optional<IftMeasurement> IftMeasurement { get; }
        /// <summary>
        /// May be null; it is stored as given and not checked against any range.
        /// </summary>
        public Double? ThrToMclLockPercentage { get; }
        /// <summary>
        /// Stored next to ComplianceFactor; the flag does not change the stored factor, which keeps
        /// whatever value was passed in.
        /// </summary>
        public Boolean IsComplianceFactorAutoAdjusted { get; }
        public Double ComplianceFactor { get; }
        public Volume Volume { get; }
        public StrategyBase Strategy { get; }
        public FrequencyBandDistribution FrequencyBandDistribution { get; }
        public MaplawBase Maplaw { get; }
        public Double CompressionRatio { get; }
        public IReadOnlyList<FittingChannel> FittingChannels { get; }
        public ProductInformation LastModifiedBy { get; }
        public DateTime CreationTime { get; }
        public DateTime LastModificationTime { get; }
    }
}
