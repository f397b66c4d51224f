using System.Collections.Generic;
using System.Linq;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts.FittingMaps.Certificates;
using Dradedor.Core.Fitting.Contracts.FittingMaps.Maplaws;
using Dradedor.Core.Fitting.Contracts.FittingMaps.Strategies;
using Dradedor.Core.Fitting.Contracts.MapConstraints;
using Dradedor.Core.Fitting.HardwareDescriptions;

namespace Dradedor.Core.Fitting.Contracts.FittingMaps
{
  /// <summary>
  /// The form the fitting filters take a map apart and put it together again in.
  /// </summary>
  public partial class FittingMap
  {
    public FittingMap(
      IReadOnlyList<FittingChannel> fittingChannels,
      Strategy strategy,
      FrequencyBandDistributionType frequencyBandDistributionType,
      Maplaw maplaw,
      IReadOnlyList<ActionCertificate> stimulationRegimeCertificates,
      FittingMapProperties properties,
      HardwareDescription hardwareDescription)
      : this(properties.Identity, hardwareDescription, properties.Name, properties.InitialMclSource, properties.IftMeasurement,
        properties.Volume, properties.ThrLock, strategy, properties.IsComplianceFactorAutoAdjusted, properties.ComplianceFactor,
        frequencyBandDistributionType, maplaw, properties.CompressionRatio, fittingChannels, properties.DisabledElectrodeChannels,
        properties.Audiogram, properties.OtoplanContacts, properties.LastModifiedBy, properties.CreationTime, properties.LastModificationTime)
    {
      StimulationRegimeCertificates = stimulationRegimeCertificates.ToArray();
    }

    /// <summary>
    /// A new copy on every call, so a filter may change it without touching this map.
    /// </summary>
    public FittingMapProperties Properties => new FittingMapProperties(this);

    public IReadOnlyList<ActionCertificate> StimulationRegimeCertificates { get; } = new ActionCertificate[0];
  }
}
