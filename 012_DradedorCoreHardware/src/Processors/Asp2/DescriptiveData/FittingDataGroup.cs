/*
 * Converts a fitting map and its processor indicator settings into versioned, keyed data items for
 * an ASP2 processor's descriptive data, and rebuilds a fitting map from such data. The public
 * constructor fills the fields from a map through the Extract helpers. CreateFromImage parses a
 * byte image into a DataBag, and the private constructor fills the same fields through
 * HandleVersioning and the Read helpers, accepting both the V1 and the V2 layout. CreateDataBag
 * writes the fields back under the numeric Keys, adding one child bag per channel and per EAS
 * filter bank. CreateFittingMap, CreateProgramDataGroup and CreateIndicatorsConfiguration turn the
 * stored fields back into domain objects.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Core.Fitting.Contracts.ElectrodeChannels;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Fitting.Contracts.FittingMaps.Maplaws;
using Dradedor.Core.Fitting.Contracts.FittingMaps.Strategies;
using Dradedor.Core.Fitting.HardwareDescriptions;
using Dradedor.Core.Hardware.Processors.DescriptiveData;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Common.KeyManagement;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Dradedor.Core.Hardware.Processors.Asp2.DescriptiveData
{
    /// <summary>
    /// Class for representing a fitting data group in an ASP2 processor's descriptive data.
    /// </summary>
    internal class FittingDataGroup : RootDataGroup
    {
        /// <summary>
        /// The map identity held as the raw bytes of its GUID; the Identity property and both
        /// fitting-map constructors rebuild the Guid from these bytes.
        /// </summary>
        private readonly DataItem<byte[]> identity;
        /// <summary>
        /// The map name; on extraction it passes through Truncate with a limit of 100 before
        /// storage, and CreateFittingMap hands the stored text back unchanged.
        /// </summary>
        private readonly DataItem<string> name;
        /// <summary>
        /// Held in memory only in its V2 double form, because ReadCompressionRatio converts a V1
        /// byte on load. A bag that came in as V1 is therefore written back by CreateDataBag with a
        /// V2 item.
        /// </summary>
        private DataItem<double> compressionRatio;
        /// <summary>
        /// Null when the map has no initial MCL source; CreateFittingMap then leaves
        /// InitialMclSource null and does not collect the per-channel initial MCL charges.
        /// </summary>
        private DataItem<byte>? initialMclSourceType;
        private DataItem<byte> frequencyBandDistributionType;
        private DataItem<float> minimumOfLowerFrequencies;
        private DataItem<float> maximumOfUpperFrequencies;
        /// <summary>
        /// This field and the next four hold one telemetry measurement. CreateFittingMap rebuilds a
        /// measurement only when the timestamp, the coil type and both load voltages are present.
        /// </summary>
        private DataItem<float>? highLoadVoltage;
        private DataItem<float>? zeroLoadVoltage;
        private DataItem<string>? telemetryMeasurementTimestamp;
        /// <summary>
        /// Set only when the measurement carried a processor coil type; whether it is present
        /// decides which IftMeasurement constructor CreateFittingMap uses.
        /// </summary>
        private DataItem<byte>? telemetryProcessorType;
        private DataItem<byte>? telemetryCoilType;
        private DataItem<byte> defaultVolume;
        private DataItem<byte> minimumVolume;
        private DataItem<byte> maximumVolume;
        /// <summary>
        /// Present only when the map locks THR to MCL by a percentage. V1 bags carry a separate
        /// FixedThr flag that decides whether this value is read at all.
        /// </summary>
        private DataItem<float>? fixedThrValue;
        /// <summary>
        /// Selects which maplaw parameters below CreateMaplaw requires: the logarithmic type needs
        /// the compression, and the S-shaped type needs both anchor arrays.
        /// </summary>
        private DataItem<byte> maplawType;
        private DataItem<double>? logarithmicMaplawCompression;
        /// <summary>
        /// Anchor coordinates of an S-shaped maplaw, four per axis: fixed (0,0), the map's two
        /// anchors, then fixed (1,1). CreateMaplaw rejects any other length.
        /// </summary>
        private DataItem<double[]>? sShapedMaplawAnchorPointsX;
        private DataItem<double[]>? sShapedMaplawAnchorPointsY;
        /// <summary>
        /// Besides naming the audiogram, this item's presence decides whether ReadFittingChannels
        /// keeps EAS filter-bank children when a bag is read.
        /// </summary>
        private DataItem<byte[]>? audiogramIdentity;
        private DataItem<bool> processorLowBatteryLed;
        private DataItem<bool>? processorStatusLed;
        private DataItem<bool> processorWarningConfirmationLed;
        private DataItem<bool> processorWarningAlert;
        private DataItem<bool> processorConfirmationAlert;
        private DataItem<byte> processorAlertLoudness;
        /// <summary>
        /// EAS settings, filled on extraction only for EAS maps. When EAS filters exist,
        /// CreateFittingMap reads each one through Nullable.Value, so an absent item then throws
        /// InvalidOperationException.
        /// </summary>
        private DataItem<short>? easCutoffFrequency;
        private DataItem<byte>? easMinimumLowerVolume;
        private DataItem<byte>? easMaximumUpperVolume;
        private DataItem<float>? easGainFactor;
        private DataItem<sbyte>? easMinimumVolume;
        private DataItem<sbyte>? easMaximumVolume;
        /// <summary>
        /// Strategy items: the CSSS items apply only to FS1 and the CIC items only to the two
        /// parallel strategies. Other strategies store false or zero, so each of these keys gets a
        /// value for every strategy.
        /// </summary>
        private DataItem<byte> strategyType;
        private DataItem<bool> useMaxStimulationRate;
        private DataItem<int> stimulationRate;
        private DataItem<bool> useMaxCsssLimit;
        private DataItem<int> csssFrequencyLimit;
        private DataItem<bool> autoAdjustComplianceLevel;
        private DataItem<float> complianceLevelFactor;
        private DataItem<float> cicParameterAlpha;
        private DataItem<float> cicParameterBeta;
        private DataItem<byte> volumeMode;
        private DataItem<byte> pulseShape;
        private DataItem<byte> pulsePolarity;
        /// <summary>
        /// The inter-phase gap counted in implant oscillator periods rather than in time;
        /// ExtractStrategy multiplies by the oscillator rate and CreateStrategy divides by it.
        /// </summary>
        private DataItem<ushort> interPhaseGap;
        private DataItem<bool>? easCutoffFrequencySynchronization;

        /// <summary>
        /// After extraction the array has one slot per electrode channel of the hardware, and slots
        /// stay null if the map has fewer channels than that, which is why CreateDataBag skips null
        /// entries. After reading a bag it holds exactly the channel children found there.
        /// </summary>
        private FittingChannelDataGroup[]? fittingChannels;
        /// <summary>
        /// After extraction, slot i holds filter bank number i + 1. The array is empty rather than
        /// null for non-EAS maps, and CreateFittingMap tests its length to choose between an EAS
        /// map and a plain map.
        /// </summary>
        private EasFilterBankDataGroup[]? easFilters;

        /// <summary>
        /// Initializes a new instance of the <see cref="FittingDataGroup"/> class.
        /// </summary>
        /// <param name="map">The descriptive data from the map.</param>
        /// <param name="indicatorsConfiguration">The processor indicators' configuration.</param>
        /// <param name="hardware">The hardware description.</param>
        /// <param name="verificationKeyStore">The verification key store.</param>
        public FittingDataGroup(FittingMap map, IndicatorsConfiguration indicatorsConfiguration, HardwareDescription hardware, IAsymmetricKeyStore verificationKeyStore)
            : base(DataGroupType.Fitting, map.LastModifiedBy, map.CreationTime, map.LastModificationTime, verificationKeyStore)
        {
            // Each assignment converts a (value, version) tuple into a DataItem. The version tags
            // how that single item is encoded, so items of one group can carry different versions,
            // such as V1 for the identity and V2 for the compression ratio.
            this.identity = (map.Identity.ToByteArray(), DescriptiveDataVersion.V1);
            // The name is stored as V1 text; CreateFittingMap and the exception messages in this
            // class use it as is.
            this.name = (map.Name.Truncate(100), DescriptiveDataVersion.V1);
            // Stored as a V2 double; a V1 bag holds a byte instead, which ReadCompressionRatio
            // converts on load.
            this.compressionRatio = (map.CompressionRatio, DescriptiveDataVersion.V2);

            // Only the source type is stored here; the per-channel initial MCL charges go into
            // each channel's data group in ExtractFittingChannels.
            if (map.InitialMclSource.HasValue)
            {
                this.initialMclSourceType = (map.InitialMclSource.Value.Type.ToByte(), DescriptiveDataVersion.V1);
            }

            // Enum values are stored as single bytes through ToByte and turned back with ToEnum
            // when the map is rebuilt.
            this.frequencyBandDistributionType = (map.FrequencyBandDistributionType.ToByte(), DescriptiveDataVersion.V1);

            // Both frequency limits are narrowed to single precision for storage.
            this.minimumOfLowerFrequencies = (Convert.ToSingle(map.MinimumOfLowerFrequencies), DescriptiveDataVersion.V1);
            this.maximumOfUpperFrequencies = (Convert.ToSingle(map.MaximumOfUpperFrequencies), DescriptiveDataVersion.V1);

            // --- Intraoperative telemetry ------------------------------------------
            var ift = this.ExtractIftMeasurement(map);

            // --- Volume -------------------------------------------------------------
            this.ExtractVolume(map);

            // --- THR level ----------------------------------------------------------
            if (map.ThrToMclLockPercentage.HasValue)
            {
                // Left null when the map has no THR-to-MCL lock, so the rebuilt map's fixed THR is
                // null too. The measurement returned by ExtractIftMeasurement above must exist
                // before ExtractFittingChannels runs, because each channel takes its own result
                // from it.
                this.fixedThrValue = (Convert.ToSingle(map.ThrToMclLockPercentage.Value), DescriptiveDataVersion.V1);
            }

            // --- Maplaw -------------------------------------------------------------
            this.ExtractMaplaw(map);

            // --- Processor indicators -----------------------------------------------
            this.ExtractProcessorIndicators(indicatorsConfiguration);

            // --- Strategy -------------------------------------------------------
            this.ExtractStrategy(map, hardware);

            // --- Channels -----------------------------------------------------------
            this.ExtractFittingChannels(map, hardware, ift);

            // --- Audiogram ----------------------------------------------------------
            if (map.Audiogram.HasValue)
            {
                // Only the audiogram's identity is kept; CreateFittingMap looks the audiogram up
                // again in the dictionary its caller supplies.
                this.audiogramIdentity = (map.Audiogram.Value.Identity.ToByteArray(), DescriptiveDataVersion.V1);
            }

            // --- EAS ----------------------------------------------------------------
            this.ExtractEasInformation(map);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FittingDataGroup"/> class.
        /// </summary>
        /// <param name="source">The data bag with descriptive data.</param>
        /// <param name="verificationKeyStore">The verification key store.</param>
        private FittingDataGroup(DataBag source, IAsymmetricKeyStore verificationKeyStore)
            : base(source, DataGroupType.Fitting, verificationKeyStore)
        {
            (byte[] IdentityValue, byte IdentityVersion) identity = source.GetPrimitive<byte[]>(Keys.Identity);
            // The version byte stored with each item is cast back to DescriptiveDataVersion;
            // identity and name are read without any version-specific handling.
            this.identity = (identity.IdentityValue, (DescriptiveDataVersion)identity.IdentityVersion);

            (string NameValue, byte NameVersion) name = source.GetPrimitive<string>(Keys.Name);
            this.name = (name.NameValue, (DescriptiveDataVersion)name.NameVersion);

            // --- Handle differences between versions ------------------------------
            this.HandleVersioning(source);

            // HandleVersioning has run by this point and has set the optional items, including
            // audiogramIdentity. ReadFittingChannels, called last, depends on that value to decide
            // whether to keep EAS filter banks, so this order must stay.
            this.ReadCompressionRatio(source);

            // --- Frequency band -------------------------------------------------
            this.ReadFrequencyBand(source);

            // --- Volume ---------------------------------------------------------
            this.ReadVolume(source);

            // --- Maplaw ---------------------------------------------------------
            this.ReadMaplaw(source);

            // --- Processor indicators -----------------------------------------------
            this.ReadProcessorWarnings(source);

            // --- Strategy ---------------------------------------------------
            this.ReadStrategy(source);

            // --- Channels ---------------------------------------------------
            this.ReadFittingChannels(source);
        }

        /// <summary>
        /// Gets the identity.
        /// </summary>
        public Guid Identity => new Guid(this.identity.Value);

        /// <summary>
        /// Creates a program data group.
        /// </summary>
        /// <param name="hardware">The hardware description.</param>
        /// <returns>The program data group, which will have the same identity and timestamps as this instance.</returns>
        public ProgramDataGroup CreateProgramDataGroup(HardwareDescription hardware)
        {
            // The program group reuses this group's identity, its product information and both
            // timestamps, each timestamp converted from its stored form with ToDateTime.
            return new ProgramDataGroup(
                this.Identity,
                hardware,
                this.CreateProductInformation(),
                this.CreationTimestamp.Value.ToDateTime(),
                this.ModificationTimestamp.Value.ToDateTime(),
                this.verificationKeyStore);
        }

        /// <summary>
        /// Creates the fitting map.
        /// </summary>
        /// <param name="hardware">The hardware description.</param>
        /// <param name="audiograms">The audiograms associated with the fitting map.</param>
        /// <returns>The fitting map.</returns>
        public FittingMap CreateFittingMap(
           HardwareDescription hardware,
           IReadOnlyDictionary<Guid, Fitting.Contracts.Audiograms.Audiogram> audiograms)
        {
            // Requires one channel data group per electrode channel of the hardware. For example,
            // a bag with 11 channel children read for hardware with 12 channels is rejected here,
            // before any object is built.
            if (this.fittingChannels.Length != hardware.ElectrodeArray.NumberOfElectrodeChannels)
            {
                // The message includes the map name so the failing map can be found among several.
                throw new ArgumentException($"Unexpected number of fitting channels ({this.fittingChannels.Length}) for fitting map '{this.name.Value}' in descriptive data.");
            }

            // --- Strategy ---------------------------------------------------------
            var strategy = this.CreateStrategy(hardware.Implant.OscillatorRate);

            // --- Maplaw -----------------------------------------------------------
            var maplaw = this.CreateMaplaw();

            // --- Channels ---------------------------------------------------------
            var (fittingChannels, disabledChannels) = this.CreateChannels();

            // --- Intraoperative settings ------------------------------------------
            InitialMclSource? initialMclSource = null;
            if (this.initialMclSourceType.HasValue)
            {
                // MCL charges are placed by each channel's ElectrodeChannelIndex rather than by
                // list order, so the array lines up with the electrode channels whatever order the
                // children had in the bag.
                var channelMclCharges = new double[this.fittingChannels.Length];
                foreach (var fittingChannel in this.fittingChannels)
                {
                    channelMclCharges[fittingChannel.ElectrodeChannelIndex] = fittingChannel.InitialMclCharge.Value;
                }

                // The stored source type byte and the charge array together rebuild the source
                // that ExtractFittingChannels split apart.
                initialMclSource = new InitialMclSource(this.initialMclSourceType.Value.Value.ToEnum<InitialMclSourceType>(), channelMclCharges);
            }

            // --- Intraoperative telemetry -----------------------------------------
            IftMeasurement? ift = null;
            // All four items must be present to rebuild the measurement; if any is missing, the
            // map gets no telemetry and the per-channel results are not consulted.
            if (this.telemetryMeasurementTimestamp.HasValue
                && this.telemetryCoilType.HasValue
                && this.highLoadVoltage.HasValue
                && this.zeroLoadVoltage.HasValue)
            {
                // Results are ordered by electrode channel index, the same scheme as the MCL
                // charges above.
                var results = new IftMeasurementResult[this.fittingChannels.Length];
                foreach (var fittingChannel in this.fittingChannels)
                {
                    // Each channel group rebuilds its own result from the values it stored.
                    results[fittingChannel.ElectrodeChannelIndex] = fittingChannel.GetIftMeasurementResult();
                }

                // This matches ExtractIftMeasurement, which stores a processor type only together
                // with a processor coil type. In that case the coil byte is converted to a
                // processor coil type; without a processor type it is converted to a hardware
                // interface coil type.
                if (this.telemetryProcessorType.HasValue)
                {
                    ift = new IftMeasurement(
                        this.telemetryProcessorType.Value.Value.ToEnum<ProcessorType>(),
                        this.telemetryCoilType.Value.Value.ToEnum<CoilType>().ConvertToProcessorCoilType(),
                        this.highLoadVoltage.Value.Value,
                        this.zeroLoadVoltage.Value.Value,
                        results,
                        this.telemetryMeasurementTimestamp.Value.Value.ToDateTime());
                }
                else
                {
                    // Backward compatibility for earlier fitting map versions.
                    ift = new IftMeasurement(
                        this.telemetryCoilType.Value.Value.ToEnum<CoilType>().ConvertToHardwareInterfaceCoilType(),
                        this.highLoadVoltage.Value.Value,
                        this.zeroLoadVoltage.Value.Value,
                        results,
                        this.telemetryMeasurementTimestamp.Value.Value.ToDateTime());
                }
            }

            // --- Audiogram --------------------------------------------------------
            Fitting.Contracts.Audiograms.Audiogram? audiogram = null;
            if (this.audiogramIdentity.HasValue)
            {
                // TryGetValue leaves audiogram null when the identity is not in the dictionary, so
                // the map is then built without an audiogram instead of failing.
                audiograms.TryGetValue(new Guid(this.audiogramIdentity.Value.Value), out audiogram);
            }

            // --- Otoplan contacts -------------------------------------------------
            var otoplanContacts = new Dictionary<byte, double>();
            // Channels without an OtoplanFrequency are left out of the dictionary; Dictionary.Add
            // throws ArgumentException if two channels share an electrode channel index.
            foreach (var fittingChannel in this.fittingChannels)
            {
                if (fittingChannel.OtoplanFrequency != null)
                {
                    otoplanContacts.Add(fittingChannel.ElectrodeChannelIndex, fittingChannel.OtoplanFrequency.Value);
                }
            }

            // A non-empty filter list is what makes the result an EasFittingMap, and in that case
            // all EAS settings are required.
            if (this.easFilters.Length != 0)
            {
                // The acoustic channel array has one slot per filter bank group read from the bag
                // or extracted from the map.
                var acousticChannels = new AcousticChannel[this.easFilters.Length];
                foreach (var easFilter in this.easFilters)
                {
                    // Filter bank numbers start at 1, so bank 1 lands at index 0. Each number from
                    // 1 to the count must appear once; a number above the count throws
                    // IndexOutOfRangeException.
                    acousticChannels[easFilter.FilterBankNumber - 1] = easFilter.CreateAcousticChannel();
                }

                // --- EAS fitting map ---
                return new EasFittingMap(
                    new Guid(this.identity.Value),
                    hardware,
                    this.name.Value,
                    initialMclSource,
                    ift,
                    new Volume(this.volumeMode.Value.ToEnum<VolumeMode>(), this.defaultVolume.Value, this.minimumVolume.Value, this.maximumVolume.Value),
                    this.fixedThrValue?.Value,
                    strategy,
                    this.autoAdjustComplianceLevel.Value,
                    this.complianceLevelFactor.Value,
                    this.frequencyBandDistributionType.Value.ToEnum<FrequencyBandDistributionType>(),
                    maplaw,
                    this.compressionRatio.Value,
                    fittingChannels,
                    disabledChannels,
                    audiogram,
                    otoplanContacts,
                    this.easCutoffFrequency.Value.Value,
                    this.easCutoffFrequencySynchronization.Value.Value,
                    this.easMinimumLowerVolume.Value.Value,
                    this.easMaximumUpperVolume.Value.Value,
                    this.easGainFactor.Value.Value,
                    this.easMinimumVolume.Value.Value,
                    this.easMaximumVolume.Value.Value,
                    acousticChannels,
                    this.CreateProductInformation(),
                    this.CreationTimestamp.Value.ToDateTime(),
                    this.ModificationTimestamp.Value.ToDateTime());
            }
            else
            {
                // --- Non-EAS fitting map ---
                return new FittingMap(
                    new Guid(this.identity.Value),
                    hardware,
                    this.name.Value,
                    initialMclSource,
                    ift,
                    new Volume(this.volumeMode.Value.ToEnum<VolumeMode>(), this.defaultVolume.Value, this.minimumVolume.Value, this.maximumVolume.Value),
                    this.fixedThrValue?.Value,
                    strategy,
                    this.autoAdjustComplianceLevel.Value,
                    this.complianceLevelFactor.Value,
                    this.frequencyBandDistributionType.Value.ToEnum<FrequencyBandDistributionType>(),
                    maplaw,
                    this.compressionRatio.Value,
                    fittingChannels,
                    disabledChannels,
                    audiogram,
                    otoplanContacts,
                    this.CreateProductInformation(),
                    this.CreationTimestamp.Value.ToDateTime(),
                    this.ModificationTimestamp.Value.ToDateTime());
            }
        }

        /// <summary>
        /// Creates the maplaw.
        /// </summary>
        /// <returns>The maplaw.</returns>
        private Maplaw CreateMaplaw()
        {
            // The stored type byte picks the maplaw, and its parameters are checked here, so a
            // missing one fails with an ArgumentException naming the map.
            switch (this.maplawType.Value.ToEnum<MaplawType>())
            {
                case MaplawType.Logarithmic:
                    if (!this.logarithmicMaplawCompression.HasValue)
                    {
                        throw new ArgumentException("No compression value for logarithmic maplaw, for fitting map '" + this.name.Value + "' in descriptive data.");
                    }

                    return new LogarithmicMaplaw(this.logarithmicMaplawCompression.GetValue());
                case MaplawType.SShaped:
                    if (!this.sShapedMaplawAnchorPointsX.HasValue || !this.sShapedMaplawAnchorPointsY.HasValue)
                    {
                        throw new ArgumentException("Anchor points missing for S-shaped maplaw, for fitting map '" + this.name.Value + "' in descriptive data.");
                    }

                    var x = this.sShapedMaplawAnchorPointsX.GetValue();
                    var y = this.sShapedMaplawAnchorPointsY.GetValue();
                    // Exactly four points per axis are expected, because ExtractMaplaw writes the
                    // two fixed endpoints around the two real anchors.
                    if (x.Length != 4 || y.Length != 4)
                    {
                        throw new ArgumentException($"Invalid number of anchor points (X:{x.Length} Y:{y.Length}) for fitting map '{this.name.Value}' in descriptive data.");
                    }

                    // Only the inner points are used. For X = {0, 0.3, 0.7, 1} and Y = {0, 0.2,
                    // 0.8, 1} the anchors become (0.3, 0.2) and (0.7, 0.8), and the stored
                    // endpoints are dropped.
                    return new SShapedMaplaw(new Point(x[1], y[1]), new Point(x[2], y[2]));
                default:
                    // Any type byte that matches neither case ends here.
                    throw new ArgumentException($"Unknown maplaw type '{this.maplawType.Value}' for fitting map '{this.name.Value}' in descriptive data.");
            }
        }

        /// <summary>
        /// Creates the strategy.
        /// </summary>
        /// <param name="implantOscillatorRate">The implant oscillator rate [Hz].</param>
        /// <returns>The strategy.</returns>
        private Strategy CreateStrategy(double implantOscillatorRate)
        {
            // Converts the stored tick count back to time, the reverse of ExtractStrategy's
            // multiplication. A stored 10 with an oscillator rate of 1,000,000 Hz gives 0.00001.
            double interPhaseGap = this.interPhaseGap.Value / implantOscillatorRate;

            // The pulse shape is shared by every strategy, so it is converted once before the
            // switch.
            PulseShape pulseShape = this.pulseShape.Value.ToEnum<PulseShape>();

            // Every strategy gets the rate flag, the rate widened from the stored int, the pulse
            // shape and the gap. FS1 adds the CSSS settings, and the two parallel strategies add
            // CIC alpha and beta widened from float.
            switch (this.strategyType.Value.ToEnum<StrategyType>())
            {
                case StrategyType.CisPlus:
                    return new CisPlusStrategy(this.useMaxStimulationRate.Value, (double)this.stimulationRate.Value, pulseShape, interPhaseGap, null);
                case StrategyType.Hdcis:
                    return new HdcisStrategy(this.useMaxStimulationRate.Value, (double)this.stimulationRate.Value, pulseShape, interPhaseGap, null);
                case StrategyType.Fs1:
                    return new Fs1Strategy(this.useMaxStimulationRate.Value, (double)this.stimulationRate.Value, pulseShape, interPhaseGap, null, this.useMaxCsssLimit.Value, (double)this.csssFrequencyLimit.Value);
                case StrategyType.Fs2:
                    return new Fs2Strategy(this.useMaxStimulationRate.Value, (double)this.stimulationRate.Value, pulseShape, interPhaseGap, null);
                case StrategyType.Fs2Parallel:
                    return new Fs2ParallelStrategy(this.useMaxStimulationRate.Value, (double)this.stimulationRate.Value, pulseShape, interPhaseGap, null, (double)this.cicParameterAlpha.Value, (double)this.cicParameterBeta.Value);
                case StrategyType.HdcisGroup:
                    return new HdcisGroupStrategy(this.useMaxStimulationRate.Value, (double)this.stimulationRate.Value, pulseShape, interPhaseGap, null);
                case StrategyType.HdcisParallel:
                    return new HdcisParallelStrategy(this.useMaxStimulationRate.Value, (double)this.stimulationRate.Value, pulseShape, interPhaseGap, null, (double)this.cicParameterAlpha.Value, (double)this.cicParameterBeta.Value);
                default:
                    // Type bytes matching no known strategy fail with the map name in the message.
                    throw new ArgumentException($"Unknown strategy type '{this.strategyType.Value}' for fitting map '{this.name.Value}' in descriptive data.");
            }
        }

        /// <summary>
        /// Creates a lists of all fitting and disabled channels for a <see cref="FittingMap"/>.
        /// </summary>
        /// <returns>The lists.</returns>
        private (IReadOnlyList<FittingChannel> FittingChannels, IReadOnlyCollection<DisabledElectrodeChannel> DisabledChannels) CreateChannels()
        {
            // Splits the channel groups by IsEnabled: enabled ones become fitting channels and the
            // rest become disabled electrode channels. Each list keeps the order of the array.
            List<FittingChannel> fittingChannels = new List<FittingChannel>();
            List<DisabledElectrodeChannel> disabledChannels = new List<DisabledElectrodeChannel>();
            foreach (var fittingChannel in this.fittingChannels)
            {
                if (fittingChannel.IsEnabled())
                {
                    fittingChannels.Add(fittingChannel.CreateFittingChannel());
                }
                else
                {
                    disabledChannels.Add(fittingChannel.CreateDisabledElectrodeChannel());
                }
            }

            return (fittingChannels, disabledChannels);
        }

        /// <summary>
        /// Creates the indicators' configuration.
        /// </summary>
        /// <param name="hardware">The hardware description.</param>
        /// <returns>The indicators' configuration.</returns>
        public IndicatorsConfiguration CreateIndicatorsConfiguration(HardwareDescription hardware)
        {
            // Opus4 is the only branch that passes the status LED, which is optional in storage.
            // Processors that are neither Opus4 nor Button3 are rejected with an
            // ArgumentException.
            if (hardware.Processor.IsOpus4)
            {
                return IndicatorsConfiguration.CreateForOpus4(hardware, this.processorLowBatteryLed.Value, this.processorStatusLed.GetValue(), this.processorWarningConfirmationLed.Value, this.processorWarningAlert.Value, this.processorConfirmationAlert.Value, this.processorAlertLoudness.Value);
            }
            else if (hardware.Processor.IsButton3)
            {
                // Button3 receives the same settings as Opus4 except the status LED.
                return IndicatorsConfiguration.CreateForButton3(hardware, this.processorLowBatteryLed.Value, this.processorWarningConfirmationLed.Value, this.processorWarningAlert.Value, this.processorConfirmationAlert.Value, this.processorAlertLoudness.Value);
            }
            else
            {
                throw new ArgumentException($"Processor type ({hardware.Processor.Type}) is not suitable for creating indicators configuration.", nameof(hardware));
            }
        }

        /// <summary>
        /// Creates the descriptive data image.
        /// </summary>
        /// <returns>The descriptive data image.</returns>
        protected override DataBag CreateDataBag()
        {
            // Starts from the base class bag, then adds this group's items under their Keys.
            var dataBag = base.CreateDataBag();

            dataBag.AddDataItem(Keys.Identity, this.identity);
            dataBag.AddDataItem(Keys.Name, this.name);
            dataBag.AddDataItem(Keys.CompressionRatio, this.compressionRatio);
            // Optional items are passed as nullable DataItems whether or not they hold a value.
            dataBag.AddDataItem(Keys.InitialMclSourceType, this.initialMclSourceType);
            dataBag.AddDataItem(Keys.FrequencyBandDistributionType, this.frequencyBandDistributionType);
            dataBag.AddDataItem(Keys.MinimumOfLowerFrequencies, this.minimumOfLowerFrequencies);
            dataBag.AddDataItem(Keys.MaximumOfUpperFrequencies, this.maximumOfUpperFrequencies);

            dataBag.AddDataItem(Keys.HighLoadVoltage, this.highLoadVoltage);
            dataBag.AddDataItem(Keys.ZeroLoadVoltage, this.zeroLoadVoltage);
            dataBag.AddDataItem(Keys.TelemetryMeasurementTimestamp, this.telemetryMeasurementTimestamp);
            dataBag.AddDataItem(Keys.TelemetryProcessorType, this.telemetryProcessorType);
            dataBag.AddDataItem(Keys.TelemetryCoilType, this.telemetryCoilType);

            dataBag.AddDataItem(Keys.DefaultVolume, this.defaultVolume);
            dataBag.AddDataItem(Keys.MinimumVolume, this.minimumVolume);
            dataBag.AddDataItem(Keys.MaximumVolume, this.maximumVolume);
            // No FixedThr flag is written. Bags written here are tagged V2, and for them
            // HandleVersioning decides on a fixed THR only by whether FixedThrValue is present.
            dataBag.AddDataItem(Keys.FixedThrValue, this.fixedThrValue);

            dataBag.AddDataItem(Keys.MaplawType, this.maplawType);
            dataBag.AddDataItem(Keys.LogarithmicMaplawCompression, this.logarithmicMaplawCompression);
            dataBag.AddDataItem(Keys.SShapedMaplawAnchorPointsX, this.sShapedMaplawAnchorPointsX);
            dataBag.AddDataItem(Keys.SShapedMaplawAnchorPointsY, this.sShapedMaplawAnchorPointsY);

            dataBag.AddDataItem(Keys.AudiogramIdentity, this.audiogramIdentity);

            dataBag.AddDataItem(Keys.ProcessorLowBatteryLed, this.processorLowBatteryLed);
            // The status LED, like the other optional indicator, telemetry, audiogram and EAS
            // items, is passed on even when it is null.
            dataBag.AddDataItem(Keys.ProcessorStatusLed, this.processorStatusLed);
            dataBag.AddDataItem(Keys.ProcessorWarningConfirmationLed, this.processorWarningConfirmationLed);
            dataBag.AddDataItem(Keys.ProcessorWarningAlert, this.processorWarningAlert);
            dataBag.AddDataItem(Keys.ProcessorConfirmationAlert, this.processorConfirmationAlert);
            dataBag.AddDataItem(Keys.ProcessorAlertLoudness, this.processorAlertLoudness);

            dataBag.AddDataItem(Keys.EasCutoffFrequency, this.easCutoffFrequency);
            dataBag.AddDataItem(Keys.EasMinimumLowerVolume, this.easMinimumLowerVolume);
            dataBag.AddDataItem(Keys.EasMaximumUpperVolume, this.easMaximumUpperVolume);
            dataBag.AddDataItem(Keys.EasGainFactor, this.easGainFactor);
            dataBag.AddDataItem(Keys.EasMinimumVolume, this.easMinimumVolume);
            dataBag.AddDataItem(Keys.EasMaximumVolume, this.easMaximumVolume);

            dataBag.AddDataItem(Keys.StrategyType, this.strategyType);
            dataBag.AddDataItem(Keys.UseMaxStimulationRate, this.useMaxStimulationRate);
            dataBag.AddDataItem(Keys.StimulationRate, this.stimulationRate);
            dataBag.AddDataItem(Keys.UseMaxCsssLimit, this.useMaxCsssLimit);
            dataBag.AddDataItem(Keys.CsssFrequencyLimit, this.csssFrequencyLimit);
            dataBag.AddDataItem(Keys.AutoAdjustComplianceLevel, this.autoAdjustComplianceLevel);
            dataBag.AddDataItem(Keys.ComplianceLevelFactor, this.complianceLevelFactor);
            dataBag.AddDataItem(Keys.CicParameterAlpha, this.cicParameterAlpha);
            dataBag.AddDataItem(Keys.CicParameterBeta, this.cicParameterBeta);
            // The volume mode is written among the strategy items, matching ReadStrategy, which
            // reads it back.
            dataBag.AddDataItem(Keys.VolumeMode, this.volumeMode);
            dataBag.AddDataItem(Keys.PulseShape, this.pulseShape);
            dataBag.AddDataItem(Keys.PulsePolarity, this.pulsePolarity);
            dataBag.AddDataItem(Keys.InterPhaseGap, this.interPhaseGap);
            dataBag.AddDataItem(Keys.EasCutoffFrequencySynchronization, this.easCutoffFrequencySynchronization);

            // Channel children are added in array order, skipping the null slots left when a map
            // has fewer channels than the hardware; EAS filter children follow them.
            foreach (var fittingChannel in this.fittingChannels)
            {
                if (fittingChannel != null)
                {
                    dataBag.AddChild(fittingChannel.CreateDataBag());
                }
            }

            // For non-EAS maps this array is empty, so no filter children are added.
            foreach (var easFilter in this.easFilters)
            {
                if (easFilter != null)
                {
                    dataBag.AddChild(easFilter.CreateDataBag());
                }
            }

            return dataBag;
        }

        /// <summary>
        /// Extracts the EAS information.
        /// </summary>
        /// <param name="map">The map.</param>
        private void ExtractEasInformation(FittingMap map)
        {
            // Starts with an empty array so a non-EAS map still has a non-null filter list, which
            // CreateDataBag iterates and CreateFittingMap tests for length.
            this.easFilters = new EasFilterBankDataGroup[0];

            if (map is EasFittingMap easMap)
            {
                // Convert.ToInt16, ToByte and ToSByte throw OverflowException when a value falls
                // outside the target range, for example a cutoff frequency above 32767.
                this.easCutoffFrequency = (Convert.ToInt16(easMap.CutoffFrequency), DescriptiveDataVersion.V1);
                this.easCutoffFrequencySynchronization = (easMap.IsCutoffFrequencyUsedAsMinimum, DescriptiveDataVersion.V1);
                this.easMinimumLowerVolume = (Convert.ToByte(easMap.MinimumLowerVolume), DescriptiveDataVersion.V1);
                this.easMaximumUpperVolume = (Convert.ToByte(easMap.MaximumUpperVolume), DescriptiveDataVersion.V1);
                this.easGainFactor = (Convert.ToSingle(easMap.GainFactor), DescriptiveDataVersion.V1);
                this.easMinimumVolume = (Convert.ToSByte(easMap.MinimumVolume), DescriptiveDataVersion.V1);
                this.easMaximumVolume = (Convert.ToSByte(easMap.MaximumVolume), DescriptiveDataVersion.V1);

                // One filter group is created per acoustic channel of the EAS map.
                this.easFilters = new EasFilterBankDataGroup[easMap.AcousticChannels.Count];
                for (int index = 0; index < easMap.AcousticChannels.Count; index++)
                {
                    // The bank number is the 1-based position in the map's acoustic channel list:
                    // the third channel becomes bank 3, which CreateFittingMap maps back to index
                    // 2.
                    this.easFilters[index] = new EasFilterBankDataGroup((byte)(index + 1), easMap.AcousticChannels[index]);
                }
            }
        }

        /// <summary>
        /// Extracts everything related to the fitting channels.
        /// </summary>
        /// <param name="map">The map.</param>
        /// <param name="hardware">The hardware.</param>
        /// <param name="ift">The intraoperative telemetry used by the map.</param>
        private void ExtractFittingChannels(FittingMap map, HardwareDescription hardware, IftMeasurement? ift)
        {
            // Sized by the hardware's electrode channel count, not by the map. The map's enabled
            // plus disabled channels must not exceed that count, or the indexing below throws
            // IndexOutOfRangeException.
            this.fittingChannels = new FittingChannelDataGroup[hardware.ElectrodeArray.NumberOfElectrodeChannels];
            byte index = 0;

            // Can be 'null' if MCL was specified.
            InitialMclSource? initialMclSource = map.InitialMclSource.GetValueOrDefault();

            foreach (var fittingChannel in map.FittingChannels)
            {
                double? otoplanContact = null;
                // OtoplanContacts is keyed by electrode channel index; a channel with no entry
                // gets a null contact.
                if (map.OtoplanContacts.TryGetValue(fittingChannel.ElectrodeChannelIndex, out double contactValue))
                {
                    otoplanContact = contactValue;
                }

                // The per-channel IFT result and initial MCL charge are picked by electrode
                // channel index from the measurement and the source, or are null when the map has
                // neither.
                this.fittingChannels[index] = new FittingChannelDataGroup(fittingChannel,
                    ift?.Results[fittingChannel.ElectrodeChannelIndex],
                    initialMclSource?.ChannelMclCharges[fittingChannel.ElectrodeChannelIndex],
                    otoplanContact);
                // The byte index counts array slots, not electrode channels.
                index++;
            }

            // Disabled channels are appended after the enabled ones using the same running index,
            // so array order is not electrode order. This is why CreateFittingMap places data by
            // ElectrodeChannelIndex.
            foreach (var disabledChannel in map.DisabledElectrodeChannels)
            {
                double? otoplanContact = null;
                if (map.OtoplanContacts.TryGetValue(disabledChannel.Index, out double contactValue))
                {
                    otoplanContact = contactValue;
                }

                // Disabled channels carry their own IFT result, initial MCL charge and contact,
                // looked up by their Index in the same way.
                this.fittingChannels[index] = new FittingChannelDataGroup(disabledChannel,
                    ift?.Results[disabledChannel.Index],
                    initialMclSource?.ChannelMclCharges[disabledChannel.Index],
                    otoplanContact);
                index++;
            }
        }

        /// <summary>
        /// Extracts the volume.
        /// </summary>
        /// <param name="map">The map.</param>
        private void ExtractVolume(FittingMap map)
        {
            // Volume levels are stored as bytes. Convert.ToByte rounds a fractional value and
            // throws OverflowException outside 0 to 255.
            this.defaultVolume = (Convert.ToByte(map.Volume.Default), DescriptiveDataVersion.V1);
            this.minimumVolume = (Convert.ToByte(map.Volume.Minimum), DescriptiveDataVersion.V1);
            this.maximumVolume = (Convert.ToByte(map.Volume.Maximum), DescriptiveDataVersion.V1);
            // The volume mode is set here but is read back by ReadStrategy, not by ReadVolume.
            this.volumeMode = (map.Volume.Mode.ToByte(), DescriptiveDataVersion.V1);
        }

        /// <summary>
        /// Extracts the intraoperative telemetry related data.
        /// </summary>
        /// <param name="map">The map.</param>
        /// <returns>The intraoperative telemetry.</returns>
        private IftMeasurement? ExtractIftMeasurement(FittingMap map)
        {
            // The measurement is null when the map has none. It is returned either way so
            // ExtractFittingChannels can take per-channel results from it.
            IftMeasurement? ift = map.IftMeasurement.GetValueOrDefault();
            if (ift != null)
            {
                this.highLoadVoltage = (Convert.ToSingle(ift.HighLoadVoltage), DescriptiveDataVersion.V1);
                this.zeroLoadVoltage = (Convert.ToSingle(ift.ZeroLoadVoltage), DescriptiveDataVersion.V1);
                // The timestamp is formatted with the invariant culture so the stored string does
                // not depend on the machine's locale; CreateFittingMap turns it back with
                // ToDateTime.
                this.telemetryMeasurementTimestamp = (ift.Timestamp.ToString(CultureInfo.InvariantCulture), DescriptiveDataVersion.V1);

                // The OpusIII does not support 'ProcessorCoilType' nor 'ProcessorType'.
                if (ift.HardwareInterfaceCoilType.HasValue)
                {
                    // In this case only the coil type is stored and telemetryProcessorType stays
                    // null. That absence tells CreateFittingMap to use the hardware interface coil
                    // constructor.
                    this.telemetryCoilType = (ift.HardwareInterfaceCoilType.Value.ConvertToDescriptiveCoilType().ToByte(), DescriptiveDataVersion.V1);
                }
                else
                {
                    // This branch requires ProcessorCoilType and ProcessorType to be set when the
                    // measurement has no hardware interface coil type.
                    this.telemetryCoilType = (ift.ProcessorCoilType.Value.ConvertToDescriptiveCoilType().ToByte(), DescriptiveDataVersion.V1);
                    this.telemetryProcessorType = (ift.ProcessorType.Value.ToByte(), DescriptiveDataVersion.V1);
                }
            }

            return ift;
        }

        /// <summary>
        /// Extracts the strategy information.
        /// </summary>
        /// <param name="map">The map.</param>
        /// <param name="hardware">The hardware description.</param>
        private void ExtractStrategy(FittingMap map, HardwareDescription hardware)
        {
            // The shared strategy items are set first; the switch below adds the subtype-specific
            // ones.
            this.strategyType = (map.Strategy.Type.ToByte(), DescriptiveDataVersion.V1);
            this.useMaxStimulationRate = (map.Strategy.IsMaxStimulationRateUsed, DescriptiveDataVersion.V1);
            // The rate is stored as an int, so a fractional rate is rounded, for example 1500.6
            // becomes 1501, and CreateStrategy widens it back to double.
            this.stimulationRate = (Convert.ToInt32(map.Strategy.StimulationRate), DescriptiveDataVersion.V1);

            // Defaults for parameters that only some strategies use. They are still stored, so the
            // keys hold a value for every strategy.
            bool useMaxCsssLimit = false;
            int csssFrequencyLimit = 0;
            float cicAlpha = 0.0f;
            float cicBeta = 0.0f;
            // Type patterns pick the strategy-specific values; strategies matching no case keep
            // the defaults above.
            switch (map.Strategy)
            {
                case Fs1Strategy fs1:
                    useMaxCsssLimit = fs1.IsMaxCsssLimitUsed;
                    csssFrequencyLimit = Convert.ToInt32(fs1.CsssFrequencyLimit);
                    break;

                case HdcisParallelStrategy hdcisParallel:
                    cicAlpha = Convert.ToSingle(hdcisParallel.CicAlpha);
                    cicBeta = Convert.ToSingle(hdcisParallel.CicBeta);
                    break;

                case Fs2ParallelStrategy fs2Parallel:
                    cicAlpha = Convert.ToSingle(fs2Parallel.CicAlpha);
                    cicBeta = Convert.ToSingle(fs2Parallel.CicBeta);
                    break;
            }

            // The compliance items come from the map itself rather than from its strategy.
            this.useMaxCsssLimit = (useMaxCsssLimit, DescriptiveDataVersion.V1);
            this.csssFrequencyLimit = (csssFrequencyLimit, DescriptiveDataVersion.V1);
            this.autoAdjustComplianceLevel = (map.IsComplianceFactorAutoAdjusted, DescriptiveDataVersion.V1);
            this.complianceLevelFactor = (Convert.ToSingle(map.ComplianceFactor), DescriptiveDataVersion.V1);
            this.cicParameterAlpha = (cicAlpha, DescriptiveDataVersion.V1);
            this.cicParameterBeta = (cicBeta, DescriptiveDataVersion.V1);
            this.pulseShape = (map.Strategy.PulseShape.ToByte(), DescriptiveDataVersion.V1);
            this.pulsePolarity = (map.Strategy.PulsePolarity.ToByte(), DescriptiveDataVersion.V1);
            // Converts the gap to oscillator ticks: 0.00001 at 1,000,000 Hz gives 10.
            // Convert.ToUInt16 rounds to the nearest integer and throws OverflowException when the
            // result falls outside 0 to 65535.
            this.interPhaseGap = (Convert.ToUInt16(map.Strategy.InterPhaseGap * hardware.Implant.OscillatorRate), DescriptiveDataVersion.V1);
        }

        /// <summary>
        /// Extracts the indicator information.
        /// </summary>
        /// <param name="indicatorsConfiguration">The indicators configuration.</param>
        private void ExtractProcessorIndicators(IndicatorsConfiguration indicatorsConfiguration)
        {
            // The status LED is copied only when the configuration carries it, which matches
            // CreateIndicatorsConfiguration passing it only for Opus4; the other indicators are
            // always set.
            this.processorLowBatteryLed = (indicatorsConfiguration.IsBatteryEmptyBlinkLedEnabled, DescriptiveDataVersion.V1);
            if (indicatorsConfiguration.IsStatusLedEnabled.HasValue)
            {
                this.processorStatusLed = (indicatorsConfiguration.IsStatusLedEnabled.Value, DescriptiveDataVersion.V1);
            }

            this.processorWarningConfirmationLed = (indicatorsConfiguration.IsWarningConfirmationLedEnabled, DescriptiveDataVersion.V1);
            this.processorWarningAlert = (indicatorsConfiguration.IsWarningAlertEnabled, DescriptiveDataVersion.V1);
            this.processorConfirmationAlert = (indicatorsConfiguration.IsConfirmationAlertEnabled, DescriptiveDataVersion.V1);
            // Loudness is stored as a byte; Convert.ToByte throws OverflowException outside 0 to
            // 255.
            this.processorAlertLoudness = (Convert.ToByte(indicatorsConfiguration.LoudnessLevelAlert), DescriptiveDataVersion.V1);
        }

        /// <summary>
        /// Extracts the maplaw.
        /// </summary>
        /// <param name="map">The map to copy from.</param>
        private void ExtractMaplaw(FittingMap map)
        {
            // Only the parameters matching the maplaw subtype are filled; maplaw types matching
            // neither case store just the type byte.
            this.maplawType = (map.Maplaw.Type.ToByte(), DescriptiveDataVersion.V1);

            switch (map.Maplaw)
            {
                case LogarithmicMaplaw logMaplaw:
                    // The compression is stored as a V2 double.
                    this.logarithmicMaplawCompression = (logMaplaw.Compression, DescriptiveDataVersion.V2);
                    break;

                case SShapedMaplaw sShapedMaplaw:
                    // The arrays get fixed endpoints (0,0) and (1,1) around the two anchors,
                    // giving four points per axis; CreateMaplaw checks this length and uses
                    // indices 1 and 2.
                    double[] x = new double[4];
                    double[] y = new double[4];

                    x[0] = 0;
                    y[0] = 0;
                    x[1] = sShapedMaplaw.Anchor1.X;
                    y[1] = sShapedMaplaw.Anchor1.Y;
                    x[2] = sShapedMaplaw.Anchor2.X;
                    y[2] = sShapedMaplaw.Anchor2.Y;
                    x[3] = 1;
                    y[3] = 1;

                    this.sShapedMaplawAnchorPointsX = (x, DescriptiveDataVersion.V2);
                    this.sShapedMaplawAnchorPointsY = (y, DescriptiveDataVersion.V2);
                    break;
            }
        }

        /// <summary>
        /// Reads the compression ratio, converting the version 1 representation to a double.
        /// </summary>
        /// <param name="source">The data bag to read the compression ratio from.</param>
        private void ReadCompressionRatio(DataBag source)
        {
            // This untyped read returns the stored object with its version byte, and the expected
            // value type depends on that version.
            var compressionRatio = source.GetPrimitive(Keys.CompressionRatio);
            if (compressionRatio.Version == (byte)DescriptiveDataVersion.V1 && compressionRatio.Value is byte value1)
            {
                // V1 stored a byte code. ConvertToCompressionRatioV2 turns it into the double form
                // and the item is tagged V2, so a later save writes it as V2.
                this.compressionRatio = (value1.ConvertToCompressionRatioV2(), DescriptiveDataVersion.V2);
            }
            else if (compressionRatio.Version == (byte)DescriptiveDataVersion.V2 && compressionRatio.Value is double value2)
            {
                // A V2 item already holds the double and is kept as read.
                this.compressionRatio = (value2, DescriptiveDataVersion.V2);
            }
            else
            {
                // Any other combination, such as a V2 tag on a byte value, fails with an
                // ArgumentException that names the actual type and version.
                throw new ArgumentException($"Unexpected type '{compressionRatio.Value.GetType()}' for key {Keys.CompressionRatio} in {nameof(FittingDataGroup)}, version {compressionRatio.Version}.");
            }
        }

        /// <summary>
        /// Reads the maplaw information.
        /// </summary>
        /// <param name="source">The data bag to read the maplaw from.</param>
        private void ReadMaplaw(DataBag source)
        {
            (byte, byte) value = source.GetPrimitive<byte>(Keys.MaplawType);
            // Only the type is read here; the maplaw parameters are read in HandleVersioning
            // because their storage differs between versions.
            this.maplawType = (value.Item1, (DescriptiveDataVersion)value.Item2);
        }

        /// <summary>
        /// Reads the frequency band information.
        /// </summary>
        /// <param name="source">The data bag to read the frequency band from.</param>
        private void ReadFrequencyBand(DataBag source)
        {
            // The band type and both frequency limits are read with GetPrimitive, unlike the
            // GetOptionalPrimitive reads in HandleVersioning.
            var value = source.GetPrimitive<byte>(Keys.FrequencyBandDistributionType);
            this.frequencyBandDistributionType = (value.Item1, (DescriptiveDataVersion)value.Item2);

            var valueF = source.GetPrimitive<float>(Keys.MinimumOfLowerFrequencies);
            this.minimumOfLowerFrequencies = (valueF.Item1, (DescriptiveDataVersion)valueF.Item2);

            valueF = source.GetPrimitive<float>(Keys.MaximumOfUpperFrequencies);
            this.maximumOfUpperFrequencies = (valueF.Item1, (DescriptiveDataVersion)valueF.Item2);
        }

        /// <summary>
        /// Reads volume information.
        /// </summary>
        /// <param name="source">The data bag to read the volume from.</param>
        private void ReadVolume(DataBag source)
        {
            // Only the three levels are read here; the volume mode is read with the strategy
            // items.
            var value = source.GetPrimitive<byte>(Keys.DefaultVolume);
            this.defaultVolume = (value.Item1, (DescriptiveDataVersion)value.Item2);

            value = source.GetPrimitive<byte>(Keys.MinimumVolume);
            this.minimumVolume = (value.Item1, (DescriptiveDataVersion)value.Item2);

            value = source.GetPrimitive<byte>(Keys.MaximumVolume);
            this.maximumVolume = (value.Item1, (DescriptiveDataVersion)value.Item2);
        }

        /// <summary>
        /// Reads processor warning information.
        /// </summary>
        /// <param name="source">The data bag to read from.</param>
        private void ReadProcessorWarnings(DataBag source)
        {
            // The status LED is not read here because its storage differs between versions;
            // HandleVersioning reads it.
            var value = source.GetPrimitive<bool>(Keys.ProcessorLowBatteryLed);
            this.processorLowBatteryLed = (value.Item1, (DescriptiveDataVersion)value.Item2);

            value = source.GetPrimitive<bool>(Keys.ProcessorWarningConfirmationLed);
            this.processorWarningConfirmationLed = (value.Item1, (DescriptiveDataVersion)value.Item2);

            value = source.GetPrimitive<bool>(Keys.ProcessorWarningAlert);
            this.processorWarningAlert = (value.Item1, (DescriptiveDataVersion)value.Item2);

            value = source.GetPrimitive<bool>(Keys.ProcessorConfirmationAlert);
            this.processorConfirmationAlert = (value.Item1, (DescriptiveDataVersion)value.Item2);

            // Loudness is the only byte among the indicator items, so it uses its own typed read.
            var valueB = source.GetPrimitive<byte>(Keys.ProcessorAlertLoudness);
            this.processorAlertLoudness = (valueB.Item1, (DescriptiveDataVersion)valueB.Item2);
        }

        /// <summary>
        /// Reads strategy information.
        /// </summary>
        /// <param name="source">The data bag to read the strategy from.</param>
        private void ReadStrategy(DataBag source)
        {
            // Every strategy item is read whatever the strategy type, matching ExtractStrategy,
            // which writes defaults for parameters a strategy does not use.
            var value = source.GetPrimitive<byte>(Keys.StrategyType);
            this.strategyType = (value.Item1, (DescriptiveDataVersion)value.Item2);

            var value1 = source.GetPrimitive<bool>(Keys.UseMaxStimulationRate);
            this.useMaxStimulationRate = (value1.Item1, (DescriptiveDataVersion)value1.Item2);

            var value2 = source.GetPrimitive<int>(Keys.StimulationRate);
            this.stimulationRate = (value2.Item1, (DescriptiveDataVersion)value2.Item2);

            value1 = source.GetPrimitive<bool>(Keys.UseMaxCsssLimit);
            this.useMaxCsssLimit = (value1.Item1, (DescriptiveDataVersion)value1.Item2);

            value2 = source.GetPrimitive<int>(Keys.CsssFrequencyLimit);
            this.csssFrequencyLimit = (value2.Item1, (DescriptiveDataVersion)value2.Item2);

            value1 = source.GetPrimitive<bool>(Keys.AutoAdjustComplianceLevel);
            this.autoAdjustComplianceLevel = (value1.Item1, (DescriptiveDataVersion)value1.Item2);

            var value3 = source.GetPrimitive<float>(Keys.ComplianceLevelFactor);
            this.complianceLevelFactor = (value3.Item1, (DescriptiveDataVersion)value3.Item2);

            value3 = source.GetPrimitive<float>(Keys.CicParameterAlpha);
            this.cicParameterAlpha = (value3.Item1, (DescriptiveDataVersion)value3.Item2);

            value3 = source.GetPrimitive<float>(Keys.CicParameterBeta);
            this.cicParameterBeta = (value3.Item1, (DescriptiveDataVersion)value3.Item2);

            // The volume mode is stored among the strategy items and is read here.
            var value4 = source.GetPrimitive<byte>(Keys.VolumeMode);
            this.volumeMode = (value4.Item1, (DescriptiveDataVersion)value4.Item2);

            value4 = source.GetPrimitive<byte>(Keys.PulseShape);
            this.pulseShape = (value4.Item1, (DescriptiveDataVersion)value4.Item2);

            value4 = source.GetPrimitive<byte>(Keys.PulsePolarity);
            this.pulsePolarity = (value4.Item1, (DescriptiveDataVersion)value4.Item2);

            // Stored as oscillator ticks; CreateStrategy converts it to time with the hardware's
            // oscillator rate.
            var value5 = source.GetPrimitive<ushort>(Keys.InterPhaseGap);
            this.interPhaseGap = (value5.Item1, (DescriptiveDataVersion)value5.Item2);
        }

        /// <summary>
        /// Reads wanted information from the data bag, and its children.
        /// </summary>
        /// <param name="source">The source to read from.</param>
        private void ReadFittingChannels(DataBag source)
        {
            // Children are sorted by their type id into channel and filter-bank groups; any other
            // child type aborts with an ArgumentException.
            List<FittingChannelDataGroup> fittingChannels = new List<FittingChannelDataGroup>();
            List<EasFilterBankDataGroup> easFilters = new List<EasFilterBankDataGroup>();
            foreach (var child in source.Children)
            {
                DataGroupType dataGroup = (DataGroupType)child.TypeId;
                switch (dataGroup)
                {
                    case DataGroupType.FittingChannel:
                        fittingChannels.Add(new FittingChannelDataGroup(child));
                        break;

                    case DataGroupType.EasFilterBank:
                        // EAS filter banks are kept only when HandleVersioning found an audiogram
                        // identity. Otherwise they are skipped, the filter array stays empty, and
                        // CreateFittingMap builds a plain FittingMap.
                        if (this.audiogramIdentity.HasValue)
                        {
                            easFilters.Add(new EasFilterBankDataGroup(child));
                        }

                        break;

                    default:
                        throw new ArgumentException("Unexpected child object in FittingDataGroup.");
                }
            }

            // Channel order follows the child order in the bag; CreateFittingMap checks the count
            // against the hardware and places data by electrode index.
            this.fittingChannels = fittingChannels.ToArray();
            this.easFilters = easFilters.ToArray();
        }

        /// <summary>
        /// Handles backward compatibility due to version changes.
        /// </summary>
        /// <param name="source">The data bag to read from.</param>
        private void HandleVersioning(DataBag source)
        {
            // NOTE: The 'audiogramIdentity' variable might be updated in this method!
            if (source.Version == (byte)DescriptiveDataVersion.V1)
            {
                // In V1 a boolean flag says whether the FixedThrValue item applies. When it is
                // false the value is not read and fixedThrValue stays null.
                bool fixedThr = source.GetPrimitive<bool>(Keys.FixedThr).Item1;
                if (fixedThr)
                {
                    var value = source.GetPrimitive<float>(Keys.FixedThrValue);
                    this.fixedThrValue = (value.Item1, (DescriptiveDataVersion)value.Item2);
                }

                // V1 maplaw parameters are read through helpers that take a per-key default, here
                // 0.0 for the compression.
                this.logarithmicMaplawCompression = source.GetOptionalDoubleItemV1(Keys.LogarithmicMaplawCompression, 0.0);
                this.sShapedMaplawAnchorPointsX = source.GetOptionalArrayItemV1<double>(Keys.SShapedMaplawAnchorPointsX);
                this.sShapedMaplawAnchorPointsY = source.GetOptionalArrayItemV1<double>(Keys.SShapedMaplawAnchorPointsY);

                // V1 reads the status LED as a required item; V2 treats it as optional.
                var value3 = source.GetPrimitive<bool>(Keys.ProcessorStatusLed);
                this.processorStatusLed = (value3.Item1, (DescriptiveDataVersion)value3.Item2);

                // --- Audiogram & EAS ---
                var audiogramIdentity = source.GetPrimitive<byte[]>(Keys.AudiogramIdentity);
                var data = (audiogramIdentity.Item1, (DescriptiveDataVersion)audiogramIdentity.Item2);
                // In V1 the identity is read unconditionally but kept only when it differs from
                // Guid.Empty, and only then are the EAS items read. As a result, a V1 bag gets EAS
                // settings only together with an audiogram.
                if (Guid.Empty != new Guid(data.Item1))
                {
                    this.audiogramIdentity = data;
                    var easCutoffFrequency = source.GetPrimitive<short>(Keys.EasCutoffFrequency);
                    this.easCutoffFrequency = (easCutoffFrequency.Item1, (DescriptiveDataVersion)easCutoffFrequency.Item2);
                    var easMinimumLowerVolume = source.GetPrimitive<byte>(Keys.EasMinimumLowerVolume);
                    this.easMinimumLowerVolume = (easMinimumLowerVolume.Item1, (DescriptiveDataVersion)easMinimumLowerVolume.Item2);
                    var easMaximumUpperVolume = source.GetPrimitive<byte>(Keys.EasMaximumUpperVolume);
                    this.easMaximumUpperVolume = (easMaximumUpperVolume.Item1, (DescriptiveDataVersion)easMaximumUpperVolume.Item2);
                    var easGainFactor = source.GetPrimitive<float>(Keys.EasGainFactor);
                    this.easGainFactor = (easGainFactor.Item1, (DescriptiveDataVersion)easGainFactor.Item2);
                    var easMinimumVolume = source.GetPrimitive<sbyte>(Keys.EasMinimumVolume);
                    this.easMinimumVolume = (easMinimumVolume.Item1, (DescriptiveDataVersion)easMinimumVolume.Item2);
                    var easMaximumVolume = source.GetPrimitive<sbyte>(Keys.EasMaximumVolume);
                    this.easMaximumVolume = (easMaximumVolume.Item1, (DescriptiveDataVersion)easMaximumVolume.Item2);
                    var easCutoffFrequencySynchronization = source.GetPrimitive<bool>(Keys.EasCutoffFrequencySynchronization);
                    this.easCutoffFrequencySynchronization = (easCutoffFrequencySynchronization.Item1, (DescriptiveDataVersion)easCutoffFrequencySynchronization.Item2);
                }

                // --- Intraoperative measurement ---
                this.initialMclSourceType = source.GetOptionalByteItemV1(Keys.InitialMclSourceType, 0);
                // Telemetry items use the same default-taking V1 helpers, with 0 for the byte
                // items and 0.0f for the voltages.
                this.telemetryCoilType = source.GetOptionalByteItemV1(Keys.TelemetryCoilType, 0);
                this.telemetryProcessorType = source.GetOptionalByteItemV1(Keys.TelemetryProcessorType, 0);
                this.highLoadVoltage = source.GetOptionalFloatItemV1(Keys.HighLoadVoltage, 0.0f);
                this.zeroLoadVoltage = source.GetOptionalFloatItemV1(Keys.ZeroLoadVoltage, 0.0f);

                // The creation timestamp is used as default for the measurement timestamp.
                this.telemetryMeasurementTimestamp = source.GetOptionalStringItemV1(Keys.TelemetryMeasurementTimestamp, this.CreationTimestamp.Value);
            }
            else
            {
                // --- Maplaw ---
                var optionalFloat = source.GetOptionalPrimitive<float>(Keys.FixedThrValue);
                // In V2 each optional item is either present or absent: a found entry becomes a
                // DataItem with its stored version, and a missing one becomes null. The presence
                // of FixedThrValue replaces the V1 flag.
                this.fixedThrValue = optionalFloat.HasValue ? new DataItem<float>?((optionalFloat.Value.Item1, (DescriptiveDataVersion)optionalFloat.Value.Item2)) : null;
                var optionalDouble = source.GetOptionalPrimitive<double>(Keys.LogarithmicMaplawCompression);
                this.logarithmicMaplawCompression = optionalDouble.HasValue ? new DataItem<double>?((optionalDouble.Value.Item1, (DescriptiveDataVersion)optionalDouble.Value.Item2)) : null;
                var optionalDoubles = source.GetOptionalPrimitive<double[]>(Keys.SShapedMaplawAnchorPointsX);
                this.sShapedMaplawAnchorPointsX = optionalDoubles.HasValue ? new DataItem<double[]>?((optionalDoubles.Value.Item1, (DescriptiveDataVersion)optionalDoubles.Value.Item2)) : null;
                optionalDoubles = source.GetOptionalPrimitive<double[]>(Keys.SShapedMaplawAnchorPointsY);
                this.sShapedMaplawAnchorPointsY = optionalDoubles.HasValue ? new DataItem<double[]>?((optionalDoubles.Value.Item1, (DescriptiveDataVersion)optionalDoubles.Value.Item2)) : null;

                // --- Indicators ---
                var optionalBool = source.GetOptionalPrimitive<bool>(Keys.ProcessorStatusLed);
                // The status LED is optional here, so CreateIndicatorsConfiguration meets a null
                // value when the bag has no entry.
                this.processorStatusLed = optionalBool.HasValue ? new DataItem<bool>?((optionalBool.Value.Item1, (DescriptiveDataVersion)optionalBool.Value.Item2)) : null;

                // --- Audiogram & EAS ---
                var optionalBytes = source.GetOptionalPrimitive<byte[]>(Keys.AudiogramIdentity);
                // The audiogram identity is taken as stored, without the Guid.Empty check made for
                // V1 bags.
                this.audiogramIdentity = optionalBytes.HasValue ? new DataItem<byte[]>?((optionalBytes.Value.Item1, (DescriptiveDataVersion)optionalBytes.Value.Item2)) : null;
                var optionalShort = source.GetOptionalPrimitive<short>(Keys.EasCutoffFrequency);
                this.easCutoffFrequency = optionalShort.HasValue ? new DataItem<short>?((optionalShort.Value.Item1, (DescriptiveDataVersion)optionalShort.Value.Item2)) : null;
                var optionalByte = source.GetOptionalPrimitive<byte>(Keys.EasMinimumLowerVolume);
                this.easMinimumLowerVolume = optionalByte.HasValue ? new DataItem<byte>?((optionalByte.Value.Item1, (DescriptiveDataVersion)optionalByte.Value.Item2)) : null;
                optionalByte = source.GetOptionalPrimitive<byte>(Keys.EasMaximumUpperVolume);
                this.easMaximumUpperVolume = optionalByte.HasValue ? new DataItem<byte>?((optionalByte.Value.Item1, (DescriptiveDataVersion)optionalByte.Value.Item2)) : null;
                optionalFloat = source.GetOptionalPrimitive<float>(Keys.EasGainFactor);
                this.easGainFactor = optionalFloat.HasValue ? new DataItem<float>?((optionalFloat.Value.Item1, (DescriptiveDataVersion)optionalFloat.Value.Item2)) : null;
                var optionalSByte = source.GetOptionalPrimitive<sbyte>(Keys.EasMinimumVolume);
                this.easMinimumVolume = optionalSByte.HasValue ? new DataItem<sbyte>?((optionalSByte.Value.Item1, (DescriptiveDataVersion)optionalSByte.Value.Item2)) : null;
                optionalSByte = source.GetOptionalPrimitive<sbyte>(Keys.EasMaximumVolume);
                this.easMaximumVolume = optionalSByte.HasValue ? new DataItem<sbyte>?((optionalSByte.Value.Item1, (DescriptiveDataVersion)optionalSByte.Value.Item2)) : null;
                optionalBool = source.GetOptionalPrimitive<bool>(Keys.EasCutoffFrequencySynchronization);
                this.easCutoffFrequencySynchronization = optionalBool.HasValue ? new DataItem<bool>?((optionalBool.Value.Item1, (DescriptiveDataVersion)optionalBool.Value.Item2)) : null;

                // --- Intraoperative measurement ---
                optionalByte = source.GetOptionalPrimitive<byte>(Keys.InitialMclSourceType);
                // The telemetry items are read independently here; CreateFittingMap decides
                // whether enough of them are present to rebuild a measurement.
                this.initialMclSourceType = optionalByte.HasValue ? new DataItem<byte>?((optionalByte.Value.Item1, (DescriptiveDataVersion)optionalByte.Value.Item2)) : null;
                optionalByte = source.GetOptionalPrimitive<byte>(Keys.TelemetryCoilType);
                this.telemetryCoilType = optionalByte.HasValue ? new DataItem<byte>?((optionalByte.Value.Item1, (DescriptiveDataVersion)optionalByte.Value.Item2)) : null;
                optionalByte = source.GetOptionalPrimitive<byte>(Keys.TelemetryProcessorType);
                this.telemetryProcessorType = optionalByte.HasValue ? new DataItem<byte>?((optionalByte.Value.Item1, (DescriptiveDataVersion)optionalByte.Value.Item2)) : null;
                optionalFloat = source.GetOptionalPrimitive<float>(Keys.HighLoadVoltage);
                this.highLoadVoltage = optionalFloat.HasValue ? new DataItem<float>?((optionalFloat.Value.Item1, (DescriptiveDataVersion)optionalFloat.Value.Item2)) : null;
                optionalFloat = source.GetOptionalPrimitive<float>(Keys.ZeroLoadVoltage);
                this.zeroLoadVoltage = optionalFloat.HasValue ? new DataItem<float>?((optionalFloat.Value.Item1, (DescriptiveDataVersion)optionalFloat.Value.Item2)) : null;
                var optionalString = source.GetOptionalPrimitive<string>(Keys.TelemetryMeasurementTimestamp);
                this.telemetryMeasurementTimestamp = optionalString.HasValue ? new DataItem<string>?((optionalString.Value.Item1, (DescriptiveDataVersion)optionalString.Value.Item2)) : null;
            }
        }

        /// <summary>
        /// Creates a fitting data group instance from a fitting map image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="verificationKeyStore">The verification key store.</param>
        /// <returns>The fitting data group.</returns>
        public static FittingDataGroup CreateFromImage(byte[] image, IAsymmetricKeyStore verificationKeyStore)
        {
            // The parser receives the verification key store and turns the image into a DataBag.
            var parser = new DataBagImageParser(verificationKeyStore);
            var dataBag = parser.Parse(image);

            // The private constructor fills every field from the bag, handling both V1 and V2
            // layouts.
            return new FittingDataGroup(dataBag, verificationKeyStore);
        }

        /// <summary>
        /// Provides the version of the current data.
        /// </summary>
        protected override DescriptiveDataVersion Version => DescriptiveDataVersion.V2;

        /// <summary>
        /// Keys to use for access to the data in the <see cref="DataBag"/>.
        /// </summary>
        private static class Keys
        {
            /// <summary>
            /// Numeric ids under which items are written and read. CreateDataBag and the Read
            /// helpers share them, and stored images carry them, so existing values must not
            /// change.
            /// </summary>
            public const ushort Identity = 0;
            public const ushort Name = 1;
            public const ushort CompressionRatio = 5;
            public const ushort InitialMclSourceType = 6;
            public const ushort FrequencyBandDistributionType = 7;
            public const ushort MinimumOfLowerFrequencies = 8;
            public const ushort MaximumOfUpperFrequencies = 9;
            public const ushort HighLoadVoltage = 10;
            public const ushort ZeroLoadVoltage = 11;
            public const ushort TelemetryMeasurementTimestamp = 12;
            public const ushort TelemetryProcessorType = 13;
            public const ushort TelemetryCoilType = 14;
            public const ushort DefaultVolume = 15;
            public const ushort MinimumVolume = 16;
            public const ushort MaximumVolume = 17;
            /// <summary>
            /// FixedThr is read only from V1 bags, and CreateDataBag never writes it.
            /// </summary>
            public const ushort FixedThr = 18;
            public const ushort FixedThrValue = 19;
            public const ushort MaplawType = 20;
            public const ushort LogarithmicMaplawCompression = 21;
            public const ushort SShapedMaplawAnchorPointsX = 22;
            public const ushort SShapedMaplawAnchorPointsY = 23;
            /// <summary>
            /// Besides identifying the audiogram, this item gates EAS data when a bag is read.
            /// </summary>
            public const ushort AudiogramIdentity = 24;
            public const ushort ProcessorLowBatteryLed = 25;
            public const ushort ProcessorStatusLed = 26;
            public const ushort ProcessorWarningConfirmationLed = 27;
            public const ushort ProcessorWarningAlert = 28;
            public const ushort ProcessorConfirmationAlert = 29;
            public const ushort ProcessorAlertLoudness = 30;
            public const ushort EasCutoffFrequency = 31;
            public const ushort EasMinimumLowerVolume = 32;
            public const ushort EasMaximumUpperVolume = 33;
            public const ushort EasGainFactor = 34;
            public const ushort EasMinimumVolume = 35;
            public const ushort EasMaximumVolume = 36;
            public const ushort StrategyType = 37;
            public const ushort UseMaxStimulationRate = 38;
            public const ushort StimulationRate = 39;
            public const ushort UseMaxCsssLimit = 40;
            public const ushort CsssFrequencyLimit = 41;
            public const ushort AutoAdjustComplianceLevel = 42;
            public const ushort ComplianceLevelFactor = 43;
            public const ushort CicParameterAlpha = 44;
            public const ushort CicParameterBeta = 45;
            public const ushort VolumeMode = 46;
            public const ushort PulseShape = 47;
            public const ushort PulsePolarity = 48;
            public const ushort InterPhaseGap = 49;
            public const ushort EasCutoffFrequencySynchronization = 51;
        }
    }
}
