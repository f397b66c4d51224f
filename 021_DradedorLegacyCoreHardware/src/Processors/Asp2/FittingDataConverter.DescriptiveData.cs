using System;
using System.Collections.Generic;
using System.Linq;
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Fitting.Contracts;
using Dradedor.Legacy.Core.Fitting.Contracts.Audiograms;
using Dradedor.Legacy.Core.Fitting.Contracts.Configurations;
using Dradedor.Legacy.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Legacy.Core.Fitting.Contracts.ElectrodeChannels;
using Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps.Maplaws;
using Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps.Strategies;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions;
using Dradedor.Legacy.Core.Hardware.Contracts.Patients;
using Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData;
using Dradedor.Legacy.Core.Utility.Common;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;

namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2
{
    /// <summary>
    /// Configuration and patient to and from descriptive data. Programs 1..4 go to descriptive slots 0..3; each
    /// program's fitting map is found again through its identity. The inter-phase gap is stored in clock cycles of
    /// the implant's oscillator.
    /// </summary>
    internal static partial class FittingDataConverter
    {
        public static Asp2DescriptiveData ConvertToDescriptiveData(Configuration configuration, Patient patient, Encryption encryption)
        {
            var hw = configuration.HardwareDescription;
            var by = configuration.LastModifiedBy;
            var patientBy = patient.LastModifiedBy;
            // Indices, states and user-specified reasons of disabled channels go out as three
            // sequences in the same order; ConvertToPatient pairs them by position.
            var disabled = patient.ImplantInformation.ElectrodeChannels.Where(c => !c.IsEnabled).ToArray();
            var hearingAid = patient.ContralateralHearingAidInformation;
            // Without a contralateral hearing aid its type and delay are written as null and its
            // model as empty.
            var patientData = new PatientDescriptiveData(patientBy.SoftwareName, patientBy.SoftwareVersion, patient.CreationTime,
                patient.LastModificationTime, patientBy.HardwareName, patientBy.HardwareVersion, patientBy.HardwareSerialNumber,
                patient.Identity, patient.Title, patient.Gender, patient.FirstName, patient.MiddleName, patient.LastName,
                patient.BirthDate, patient.EarSide, patient.MedicalInformation.Etiology, patient.MedicalInformation.EtiologyUserSpecified,
                patient.MedicalInformation.DeafnessOnsetDate, patient.ImplantInformation.SurgeryDate, hw.Implant.ProductSerialNumber,
                hw.Implant.Type, hw.ElectrodeArray.Type, disabled.Select(c => c.Index), disabled.Select(c => (byte)c.StateDescription.State),
                disabled.Select(c => c.StateDescription.DisabledReasonUserSpecified), CoilTypeOf(hw),
                patient.ProcessorCoilMagnetInformation.Strength, patient.ProcessorCoilMagnetInformation.StrengthUserSpecified,
                hearingAid.HasValue ? hearingAid.Value.Type : (HearingAidType?)null,
                hearingAid.HasValue ? hearingAid.Value.DelayMilliseconds : (double?)null,
                hearingAid.HasValue ? new Optional<string>(hearingAid.Value.Model) : Optional<string>.Empty, encryption);

            var remote = configuration.RemoteControl;
            var configurationData = new ConfigurationDescriptiveData(by.SoftwareName, by.SoftwareVersion, configuration.CreationTime,
                configuration.LastModificationTime, by.HardwareName, by.HardwareVersion, by.HardwareSerialNumber, configuration.Identity,
                configuration.Name, configuration.DataLogging.IsEnabledForProcessor, configuration.DataLogging.IsEnabledForCoil, remote.Type,
                remote.IsVolumeCommandEnabled, remote.IsDefaultsCommandEnabled, remote.IsSensitivityCommandEnabled,
                remote.IsMicrophoneCommandEnabled, remote.IsMicrophoneTelecoilMixCommandEnabled, remote.IsTelecoilCommandEnabled);

            // Slots without a program stay null, and audiogram slots also stay null for non-EAS
            // maps.
            var programs = new ProgramDescriptiveData[Asp2DescriptiveData.MaxMapCount];
            var asmConfigurations = new AsmConfigurationDescriptiveData[Asp2DescriptiveData.MaxMapCount];
            var fittingMaps = new FittingDescriptiveData[Asp2DescriptiveData.MaxMapCount];
            var audiograms = new AudiogramDescriptiveData[Asp2DescriptiveData.MaxMapCount];
            foreach (var pair in configuration.Programs)
            {
                // Key 1 goes to slot 0; a key of 0 or above MaxMapCount makes the array writes
                // below throw IndexOutOfRangeException.
                var slot = pair.Key - 1;
                var program = pair.Value;
                var map = program.FittingMap;
                var asm = program.AsmConfiguration;
                var beamForming = asm.BeamForming;
                // The program records only the map's identity; ConvertToConfiguration finds the
                // fitting map again through it, not through the slot.
                programs[slot] = new ProgramDescriptiveData(by.SoftwareName, by.SoftwareVersion, configuration.CreationTime,
                    configuration.LastModificationTime, by.HardwareName, by.HardwareVersion, by.HardwareSerialNumber, map.Identity,
                    program.MicrophoneDampening, program.TelecoilGain, program.DirectAudioInputGain, program.MicrophoneLevel,
                    program.DirectAudioInputLevel);
                // The adaptive threshold is written only for Adaptive beam forming and null
                // otherwise; reading mirrors this.
                asmConfigurations[slot] = new AsmConfigurationDescriptiveData(by.SoftwareName, by.SoftwareVersion, configuration.CreationTime,
                    configuration.LastModificationTime, by.HardwareName, by.HardwareVersion, by.HardwareSerialNumber, asm.CompressionRatio,
                    asm.DefaultSensitivity, asm.AutomaticSceneMode, beamForming.HasValue ? beamForming.Value.Mode : (BeamFormingMode?)null,
                    beamForming.HasValue && beamForming.Value.Mode == BeamFormingMode.Adaptive ? beamForming.Value.AdaptiveThresholdLevel : (BeamFormingAdaptiveThresholdLevel?)null,
                    asm.NoiseReductionMode, asm.TransientReductionMode, asm.WindNoiseReductionMode);
                fittingMaps[slot] = ToFittingDescriptiveData(map, program.IndicatorsConfiguration, hw, patient);
                // An audiogram is stored only for EAS maps; on reading it is matched by identity,
                // not by slot.
                if (map is EasFittingMap eas)
                    audiograms[slot] = ToAudiogramDescriptiveData(eas.Audiogram);
            }

            // Null when the configuration has no DCoilT settings.
            var dCoilT = configuration.DCoilT.HasValue
                ? new DCoilTDescriptiveData(by.SoftwareName, by.SoftwareVersion, configuration.CreationTime, configuration.LastModificationTime,
                    by.HardwareName, by.HardwareVersion, by.HardwareSerialNumber, configuration.DCoilT.Value.IsPowerOffEnabled,
                    configuration.DCoilT.Value.IsLinkLedEnabled, configuration.DCoilT.Value.IsStatusLedEnabled)
                : null;
            return new Asp2DescriptiveData(patientData, configurationData, programs, asmConfigurations, fittingMaps, audiograms, dCoilT);
        }

        public static Configuration ConvertToConfiguration(Asp2DescriptiveData data, HardwareDescription hw)
        {
            var configuration = data.Configuration.Value;
            var programs = new Dictionary<int, Program>();
            // Empty program slots are skipped; each program found gets key slot + 1, the inverse
            // of the writing side.
            for (var slot = 0; slot < Asp2DescriptiveData.MaxMapCount; slot++)
            {
                if (!data.Programs[slot].HasValue)
                    continue;
                var programData = data.Programs[slot].Value;
                // Searches all stored maps by identity; First throws InvalidOperationException if
                // none matches, and with duplicates the first stored one wins.
                var fittingData = data.FittingMaps.Where(f => f.HasValue).Select(f => f.Value).First(f => f.Identity == programData.FittingMapIdentity);
                // Unlike the map, the ASM configuration comes from the program's own slot.
                var asmData = data.AsmConfigurations[slot].Value;
                // Button 3 indicators take no status LED value; for the other processors a missing
                // value counts as enabled.
                var indicators = hw.Processor.IsButton3
                    ? IndicatorsConfiguration.CreateForButton3(hw, fittingData.ProcessorLowBatteryLed, fittingData.ProcessorWarningConfirmationLed,
                        fittingData.ProcessorWarningAlert, fittingData.ProcessorConfirmationAlert, fittingData.ProcessorAlertLoudness)
                    : IndicatorsConfiguration.CreateForOpus4(hw, fittingData.ProcessorLowBatteryLed, fittingData.ProcessorStatusLed ?? true,
                        fittingData.ProcessorWarningConfirmationLed, fittingData.ProcessorWarningAlert, fittingData.ProcessorConfirmationAlert,
                        fittingData.ProcessorAlertLoudness);
                // A threshold stored with a non-adaptive mode is dropped.
                var beamForming = asmData.BeamFormingMode.HasValue
                    ? new BeamForming(asmData.BeamFormingMode.Value, asmData.BeamFormingMode == BeamFormingMode.Adaptive ? asmData.BeamFormingAdaptiveThreshold : null)
                    : Optional<BeamForming>.Empty;
                var asm = new AsmConfiguration(hw, asmData.CompressionRatio, asmData.DefaultSensitivity, asmData.AutomaticSceneMode, beamForming,
                    asmData.NoiseReductionMode, asmData.TransientReductionMode, asmData.WindNoiseReductionMode);
                // Every stored audiogram is offered; ToFittingMap picks the one whose identity the
                // map names.
                var map = ToFittingMap(fittingData, hw, data.Audiograms.Where(a => a.HasValue).Select(a => a.Value));
                // Missing gains and levels become 0. Button 3 uses audio input gain, microphone
                // level and audio input level; other processors use telecoil gain and microphone
                // dampening and ignore the rest.
                programs[slot + 1] = hw.Processor.IsButton3
                    ? Program.CreateForButton3(hw, asm, indicators, map, programData.DirectAudioInputGain ?? 0, programData.MicrophoneLevel ?? 0,
                        programData.DirectAudioInputLevel ?? 0)
                    : Program.CreateForOpus4(hw, asm, indicators, map, programData.TelecoilGain ?? 0, programData.MicrophoneDampening ?? 0);
            }

            var remote = hw.Processor.IsButton3
                ? RemoteControlConfiguration.CreateForButton3(hw, configuration.RemoteControlType, configuration.RemoteControlDefault,
                    configuration.RemoteControlVolume, configuration.RemoteControlSensitivity)
                : RemoteControlConfiguration.CreateForOpus4(hw, configuration.RemoteControlType, configuration.RemoteControlDefault,
                    configuration.RemoteControlVolume, configuration.RemoteControlSensitivity, configuration.RemoteControlMicrophone,
                    configuration.RemoteControlTelecoil, configuration.RemoteControlMtMix);
            // Absent DCoilT data gives an empty optional.
            var dCoilT = data.DCoilT.HasValue
                ? new DCoilTConfiguration(data.DCoilT.Value.AutoPowerOff, data.DCoilT.Value.LinkIndicatorLight, data.DCoilT.Value.StatusIndicatorLight)
                : Optional<DCoilTConfiguration>.Empty;
            return new Configuration(configuration.Identity, hw, data.Patient.Value.Identity, configuration.Name, programs, dCoilT, remote,
                new DataLoggingConfiguration(hw, configuration.DataloggingForProcessor, configuration.DataloggingForCoil),
                ProductOf(configuration), configuration.CreationTimestamp, configuration.ModificationTimestamp);
        }

        public static Patient ConvertToPatient(PatientDescriptiveData data, SystemBankMetadata systemBank, HardwareDescription hw)
        {
            var channels = new List<ElectrodeChannel>();
            // One channel per electrode channel of the array, index 0 to count − 1; channels not
            // listed as disabled come back enabled.
            for (byte index = 0; index < hw.ElectrodeArray.NumberOfElectrodeChannels; index++)
            {
                // The position in the disabled list selects this channel's state and reason from
                // the parallel lists.
                var disabled = data.DisabledChannelIndices.ToList().IndexOf(index);
                // The user-specified reasons may be fewer; a channel past their end gets null.
                channels.Add(new ElectrodeChannel(index, disabled < 0
                    ? new ElectrodeChannelStateDescription(ElectrodeChannelState.Enabled, Optional<string>.Empty)
                    : new ElectrodeChannelStateDescription((ElectrodeChannelState)data.DisabledChannelReasons[disabled],
                        disabled < data.DisabledChannelOtherReasons.Count ? data.DisabledChannelOtherReasons[disabled] : null)));
            }

            // The lateral configuration of the system bank tells whether the patient is implanted on both sides.
            var isBilateral = systemBank.LateralConfiguration == LateralConfiguration.LeftBilateral ||
                              systemBank.LateralConfiguration == LateralConfiguration.RightBiLateral;
            // A hearing aid is rebuilt only when its type was stored; a missing delay becomes 0.
            var hearingAid = data.ContralateralHearingAidType.HasValue
                ? new HearingAidInformation(data.ContralateralHearingAidType.Value, data.ContralateralHearingAidDelayMilliseconds ?? 0,
                    data.ContralateralHearingAidModel.GetValueOrDefault())
                : Optional<HearingAidInformation>.Empty;
            return new Patient(data.Identity, hw, data.Title, data.FirstName, data.MiddleName, data.LastName, data.BirthDate, data.Gender,
                data.EarSide, isBilateral, new ImplantInformation(data.SurgicalDate, channels),
                new ProcessorCoilMagnetInformation(data.ProcessorCoilMagnetStrength, data.ProcessorCoilMagnetStrengthUserSpecified),
                new MedicalInformation(data.Etiology, data.EtiologyUserSpecified, data.DeafnessOnsetDate), hearingAid, ProductOf(data),
                data.CreationTimestamp, data.ModificationTimestamp);
        }

        /// <summary>
        /// Without a processor coil the enum's default value is written.
        /// </summary>
        private static CoilType CoilTypeOf(HardwareDescription hw) => hw.ProcessorCoil.HasValue ? hw.ProcessorCoil.Value.Type : default;

        private static ProductInformation ProductOf(BlockRootDescriptiveData data) =>
            new ProductInformation(data.SoftwareProduct, data.SoftwareVersion, data.HardwareProduct, data.HardwareVersion, data.HardwareSerialNumber);

        private static FittingDescriptiveData ToFittingDescriptiveData(FittingMap map, IndicatorsConfiguration indicators, HardwareDescription hw, Patient patient)
        {
            var by = map.LastModifiedBy;
            var ift = map.IftMeasurement;
            var strategy = map.Strategy;
            var eas = map as EasFittingMap;
            var fs1 = strategy as Fs1Strategy;
            // Only an S-shaped maplaw writes anchors, exactly two; other maplaws write empty X and
            // Y lists. ToFittingMap reads two back for SshapedClassic.
            var anchors = map.Maplaw is SShapedMaplaw sShaped ? new[] { sShaped.Anchor1, sShaped.Anchor2 } : new Point[0];
            // CIC alpha and beta exist only on the two parallel strategies; the others write 0 for
            // both.
            var (cicAlpha, cicBeta) = strategy is Fs2ParallelStrategy fs2P ? (fs2P.CicAlpha, fs2P.CicBeta)
                : strategy is HdcisParallelStrategy hdcisP ? (hdcisP.CicAlpha, hdcisP.CicBeta) : (0d, 0d);
            // ToDictionary throws ArgumentException if the patient lists an electrode index twice.
            var globalStates = patient.ImplantInformation.ElectrodeChannels.ToDictionary(c => c.Index, c => c.StateDescription.State);
            // Rank is the band's position by lower frequency: lower edges 500, 250, 1000 on
            // channels 0, 1, 2 give ranks 1, 0, 2.
            var bandRanks = map.FrequencyBandDistribution.Bands.OrderBy(b => b.LowerFrequency).Select((b, rank) => (b.ElectrodeChannelIndex, rank))
                .ToDictionary(b => b.ElectrodeChannelIndex, b => (byte)b.rank);
            var channels = map.FittingChannels.Select(c =>
            {
                var index = c.ElectrodeChannel.Index;
                // A channel without a band is written with rank 0 and 0 Hz edges.
                map.FrequencyBandDistribution.BandsByElectrodeChannelIndex.TryGetValue(index, out var band);
                // A channel missing from the patient's list is written as globally Enabled.
                return new FittingChannelDescriptiveData(index, bandRanks.TryGetValue(index, out var rank) ? rank : (byte)0, c.IsFineStructure,
                    (byte)(globalStates.TryGetValue(index, out var global) ? global : ElectrodeChannelState.Enabled),
                    (byte)c.ElectrodeChannel.StateDescription.State, c.ElectrodeChannel.StateDescription.DisabledReasonUserSpecified,
                    c.Stimulation.MinimumPhaseDuration, c.Stimulation.MclCharge, c.Stimulation.ThrCharge, c.IftMeasurementResult.ComplianceLimit,
                    c.Stimulation.PhaseDuration, c.IftMeasurementResult.ImpedanceValue, c.IftMeasurementResult.ImpedanceStatus, c.InitialMclCharge,
                    (float)(band?.LowerFrequency ?? 0), (float)(band?.UpperFrequency ?? 0));
            }).ToList();
            // Filter banks are numbered by list position; reading sorts by that number to restore
            // the order.
            var easFilters = eas == null ? new List<EasFilterBankDescriptiveData>() : eas.AcousticChannels.Select((a, i) =>
                new EasFilterBankDescriptiveData((byte)i, a.CenterFrequency, a.AttackTimeMilliseconds, a.ReleaseTimeMilliseconds, a.ExpansionThreshold,
                    a.ExpansionRatio, a.Gain, a.TargetGain, a.DesiredGain, a.CompressionThreshold, a.CompressionRatio, a.MaximumOutput)).ToList();

            // Non-EAS maps write zeros and false for the EAS fields and Guid.Empty as audiogram
            // identity; non-FS1 strategies write fixed CSSS defaults. The gap becomes whole clock
            // cycles: gap 2.12 at rate 10 gives 21.2, stored as 21, and halves round to even.
            return new FittingDescriptiveData(by.SoftwareName, by.SoftwareVersion, map.CreationTime, map.LastModificationTime, by.HardwareName,
                by.HardwareVersion, by.HardwareSerialNumber, map.Identity, map.Name, hw.Processor.Type, CoilTypeOf(hw), map.CompressionRatio,
                map.InitialMclSourceType, map.FrequencyBandDistribution.Type, (float)map.FrequencyBandDistribution.MinimumOfLowerFrequencies,
                (float)map.FrequencyBandDistribution.MaximumOfUpperFrequencies,
                ift.HasValue ? (float)ift.Value.HighLoadVoltage : (float?)null, ift.HasValue ? (float)ift.Value.ZeroLoadVoltage : (float?)null,
                ift.HasValue ? ift.Value.Timestamp : (DateTime?)null, ift.HasValue ? ift.Value.ProcessorType : null,
                ift.HasValue ? ift.Value.CoilType : (CoilType?)null,
                (byte)map.Volume.Default, (byte)map.Volume.Minimum, (byte)map.Volume.Maximum, (float?)map.ThrToMclLockPercentage, map.Maplaw.Type,
                (map.Maplaw as LogarithmicMaplaw)?.Compression, anchors.Select(a => a.X).ToList(), anchors.Select(a => a.Y).ToList(),
                eas?.Audiogram.Identity ?? Guid.Empty, indicators.IsBatteryEmptyBlinkLedEnabled, indicators.IsStatusLedEnabled,
                indicators.IsWarningConfirmationLedEnabled, indicators.IsWarningAlertEnabled, indicators.IsConfirmationAlertEnabled,
                (byte)indicators.LoudnessLevelAlert, (short)(eas?.CutoffFrequency ?? 0), (byte)(eas?.MinimumLowerVolume ?? 0),
                (byte)(eas?.MaximumUpperVolume ?? 0), (float)(eas?.GainFactor ?? 0), (sbyte)(eas?.MinimumVolume ?? 0), (sbyte)(eas?.MaximumVolume ?? 0),
                strategy.Type, strategy.IsMaxStimulationRateUsed, (int)strategy.StimulationRate, fs1?.IsMaxCsssLimitUsed ?? true,
                (int)(fs1?.CsssFrequencyLimit ?? 300), map.IsComplianceFactorAutoAdjusted, (float)map.ComplianceFactor, (float)cicAlpha,
                (float)cicBeta, map.Volume.Mode, strategy.PulseShape, strategy.PulsePolarity,
                (ushort)Math.Round(strategy.InterPhaseGap * hw.Implant.OscillatorRate), eas?.IsCutoffFrequencyUsedAsMinimum ?? false,
                channels, easFilters);
        }

        private static FittingMap ToFittingMap(FittingDescriptiveData data, HardwareDescription hw, IEnumerable<AudiogramDescriptiveData> audiograms)
        {
            // IFT is rebuilt only when both voltages and the coil type were stored; a missing
            // timestamp falls back to the map's creation time.
            var ift = data.HighLoadVoltage.HasValue && data.ZeroLoadVoltage.HasValue && data.TelemetryCoilType.HasValue
                ? new IftMeasurement(data.TelemetryProcessorType, data.TelemetryCoilType.Value, data.HighLoadVoltage.Value, data.ZeroLoadVoltage.Value,
                    data.TelemetryMeasurementTimestamp ?? data.CreationTimestamp)
                : Optional<IftMeasurement>.Empty;
            var volume = new Volume(data.VolumeMode, data.DefaultVolume, data.MinimumVolume, data.MaximumVolume);
            // Clock cycles back to a gap by dividing by the same oscillator rate; fractions of a
            // cycle lost on writing stay lost.
            var strategy = ToStrategy(data, data.InterPhaseGap / hw.Implant.OscillatorRate);
            // Null channel entries are dropped before bands and channels are built, so both cover
            // the same channels.
            var channels = data.FittingChannels.Where(c => c != null).ToList();
            var bands = new FrequencyBandDistribution(data.FrequencyBandDistributionType, data.MinimumOfLowerFrequencies, data.MaximumOfUpperFrequencies,
                channels.Select(c => new FrequencyBand(c.ChannelNumber, c.LowerFrequency, c.UpperFrequency)).ToList());
            MaplawBase maplaw;
            switch (data.MaplawType)
            {
                case MaplawType.Logarithmic:
                    // A missing compression reads as 0.
                    maplaw = new LogarithmicMaplaw(data.LogarithmicMaplawCompression ?? 0);
                    break;
                case MaplawType.SshapedClassic:
                    // Only the first two anchor points are used, matching the two the writer
                    // stores.
                    var x = data.SShapedMaplawAnchorPointsX;
                    var y = data.SShapedMaplawAnchorPointsY;
                    maplaw = new SShapedMaplaw(new Point(x[0], y[0]), new Point(x[1], y[1]));
                    break;
                default:
                    throw new NotSupportedException($"Maplaw type '{data.MaplawType}' not supported.");
            }

            var fittingChannels = channels.Select(c => new FittingChannel(
                new ElectrodeChannel(c.ChannelNumber, new ElectrodeChannelStateDescription((ElectrodeChannelState)c.LocalState, c.LocalDisabledOtherReason)),
                c.IsFineStructure, c.InitialMclCharge,
                new Stimulation(c.MclCharge / c.PhaseDuration, c.ThrCharge / c.PhaseDuration, c.PhaseDuration, c.MinimumDuration),
                new IftMeasurementResult(c.ImpedanceValue, c.ImpedanceStatus, c.ComplianceLimit))).ToList();
            var by = ProductOf(data);

            // FirstOrDefault yields null when no audiogram has the identity.
            var audiogram = audiograms.FirstOrDefault(a => a.Identity == data.AudiogramIdentity);
            // With Guid.Empty, as non-EAS maps write, or with no matching audiogram, a plain map
            // is returned and the stored EAS fields are not used.
            if (data.AudiogramIdentity == Guid.Empty || audiogram == null)
                return new FittingMap(data.Identity, hw, data.Name, data.InitialMclSourceType, ift, volume, data.FixedThrValue, strategy,
                    data.AutoAdjustComplianceLevel, data.ComplianceLevelFactor, bands, maplaw, data.CompressionRatio, fittingChannels, by,
                    data.CreationTimestamp, data.ModificationTimestamp);

            // Null filters are dropped and the rest sorted by bank number, restoring the written
            // order.
            var acousticChannels = data.EasFilters.Where(f => f != null).OrderBy(f => f.FilterBankNumber).Select(f => new AcousticChannel(f.CenterFrequency,
                f.AttackTime, f.ReleaseTime, f.ExpansionThreshold, f.ExpansionRatio, f.Gain, f.TargetGain, f.DesiredGain, f.CompressionThreshold,
                f.CompressionRatio, f.MaximumOutput)).ToList();
            return new EasFittingMap(data.Identity, hw, data.Name, data.InitialMclSourceType, ift, volume, data.FixedThrValue, strategy,
                data.AutoAdjustComplianceLevel, data.ComplianceLevelFactor, bands, maplaw, data.CompressionRatio, fittingChannels,
                ToAudiogram(audiogram), data.EasCutoffFrequency, data.EasCutoffFrequencySynchronization, data.EasMinimumLowerVolume,
                data.EasMaximumUpperVolume, data.EasGainFactor, data.EasMinimumVolume, data.EasMaximumVolume, acousticChannels, by,
                data.CreationTimestamp, data.ModificationTimestamp);
        }

        /// <summary>The stimulation calculation results are not stored, so the strategy comes back without them.</summary>
        private static StrategyBase ToStrategy(FittingDescriptiveData data, double interPhaseGap)
        {
            bool maxRate = data.UseMaxStimulationRate;
            double rate = data.StimulationRate;
            var shape = data.PulseShape;
            switch (data.StrategyType)
            {
                case StrategyType.CisPlusStrategy: return new CisPlusStrategy(maxRate, rate, shape, interPhaseGap);
                case StrategyType.HdcisStrategy: return new HdcisStrategy(maxRate, rate, shape, interPhaseGap);
                case StrategyType.Fs1Strategy: return new Fs1Strategy(maxRate, rate, shape, interPhaseGap, default, data.UseMaxCsssLimit, data.CsssFrequencyLimit);
                case StrategyType.Fs2Strategy: return new Fs2Strategy(maxRate, rate, shape, interPhaseGap);
                case StrategyType.Fs2ParallelStrategy: return new Fs2ParallelStrategy(maxRate, rate, shape, interPhaseGap, default, data.CicParameterAlpha, data.CicParameterBeta);
                case StrategyType.HdcisGroupsStrategy: return new HdcisGroupStrategy(maxRate, rate, shape, interPhaseGap);
                case StrategyType.HdcisParallelStrategy: return new HdcisParallelStrategy(maxRate, rate, shape, interPhaseGap, default, data.CicParameterAlpha, data.CicParameterBeta);
                default: throw new NotSupportedException($"Strategy type '{data.StrategyType}' not supported.");
            }
        }

        private static AudiogramDescriptiveData ToAudiogramDescriptiveData(Audiogram audiogram)
        {
            var by = audiogram.LastModifiedBy;
            // The three projections keep the source order, so frequency, loudness and state at one
            // index belong together.
            IReadOnlyCollection<int> F(IReadOnlyCollection<HearingLevel> levels) => levels.Select(l => l.Frequency).ToList();
            IReadOnlyCollection<float> L(IReadOnlyCollection<HearingLevel> levels) => levels.Select(l => (float)l.Loudness).ToList();
            IReadOnlyCollection<byte> S(IReadOnlyCollection<HearingLevel> levels) => levels.Select(l => (byte)l.State).ToList();
            return new AudiogramDescriptiveData(by.SoftwareName, by.SoftwareVersion, audiogram.CreationTime, audiogram.LastModificationTime,
                by.HardwareName, by.HardwareVersion, by.HardwareSerialNumber, audiogram.Identity, audiogram.Name, audiogram.IsAided,
                F(audiogram.AirHearingLevels), L(audiogram.AirHearingLevels), S(audiogram.AirHearingLevels),
                F(audiogram.BoneHearingLevels), L(audiogram.BoneHearingLevels), S(audiogram.BoneHearingLevels),
                F(audiogram.ComfortableHearingLevels), L(audiogram.ComfortableHearingLevels), S(audiogram.ComfortableHearingLevels),
                F(audiogram.UncomfortableHearingLevels), L(audiogram.UncomfortableHearingLevels), S(audiogram.UncomfortableHearingLevels));
        }

        /// <summary>An audiogram on the processor was used for the fitting; the comparing audiogram is not stored.</summary>
        private static Audiogram ToAudiogram(AudiogramDescriptiveData data)
        {
            // Pairs entry i of the three lists, so shorter loudness or state lists throw.
            // Math.Round rounds halves to even: 42.5 becomes 42, 43.5 becomes 44.
            IReadOnlyCollection<HearingLevel> Levels(IReadOnlyList<int> frequencies, IReadOnlyList<float> loudness, IReadOnlyList<byte> states) =>
                frequencies.Select((f, i) => new HearingLevel(f, (int)Math.Round(loudness[i]), (HearingLevelState)states[i])).ToList();
            return new Audiogram(data.Identity, data.Name, true, data.Aided,
                Levels(data.AirFrequencies, data.AirHearingLevels, data.AirStates),
                Levels(data.BoneFrequencies, data.BoneHearingLevels, data.BoneStates),
                Levels(data.ComfortableFrequencies, data.ComfortableHearingLevels, data.ComfortableStates),
                Levels(data.UncomfortableFrequencies, data.UncomfortableHearingLevels, data.UncomfortableStates),
                Guid.Empty, ProductOf(data), data.CreationTimestamp, data.ModificationTimestamp);
        }
    }
}
