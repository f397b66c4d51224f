using System;
using System.Collections.Generic;
using Dradedor.Core.Fitting.Contracts.Audiograms;
using Dradedor.Core.Fitting.Contracts.ElectrodeChannels;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Fitting.Contracts.MapConstraints
{
    /// <summary>
    /// The map's values other than channels, strategy, distribution, maplaw and hardware, taken
    /// from one map to build the next.
    /// </summary>
    public class FittingMapProperties
    {
        /// <summary>
        /// Internal, so only this assembly builds properties, and only from an existing map.
        /// </summary>
        internal FittingMapProperties(FittingMap map)
        {
            Identity = map.Identity;
            Name = map.Name;
            InitialMclSource = map.InitialMclSource;
            IftMeasurement = map.IftMeasurement;
            Volume = map.Volume;
            ThrLock = map.ThrToMclLockPercentage;
            IsComplianceFactorAutoAdjusted = map.IsComplianceFactorAutoAdjusted;
            ComplianceFactor = map.ComplianceFactor;
            CompressionRatio = map.CompressionRatio;
            // A new list, so a filter can add or remove disabled channels without changing the
            // source map's list; the entries themselves are shared.
            DisabledElectrodeChannels = new List<DisabledElectrodeChannel>(map.DisabledElectrodeChannels);
            Audiogram = map.Audiogram;
            OtoplanContacts = map.OtoplanContacts;
            LastModifiedBy = map.LastModifiedBy;
            CreationTime = map.CreationTime;
            // Identity and both times are taken over unchanged; nothing here updates them.
            LastModificationTime = map.LastModificationTime;
        }

        public Guid Identity { get; }
        public string Name { get; }
        public Optional<InitialMclSource> InitialMclSource { get; }
        public Optional<IftMeasurement> IftMeasurement { get; }
        public Volume Volume { get; }
        /// <summary>
        /// The only settable value, so a filter can change the THR lock before the next map is
        /// built.
        /// </summary>
        public double? ThrLock { get; set; }
        public bool IsComplianceFactorAutoAdjusted { get; }
        public double ComplianceFactor { get; }
        public double CompressionRatio { get; }
        public List<DisabledElectrodeChannel> DisabledElectrodeChannels { get; }
        public Optional<Audiogram> Audiogram { get; }
        public IReadOnlyDictionary<byte, double> OtoplanContacts { get; }
        public ProductInformation LastModifiedBy { get; }
        public DateTime CreationTime { get; }
        public DateTime LastModificationTime { get; }
    }
}
