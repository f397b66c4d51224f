using System;
using System.Collections.Generic;
using System.Linq;
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Fitting.Contracts.Configurations;
using Dradedor.Legacy.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Legacy.Core.Fitting.Contracts.ElectrodeChannels;
using Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps.Maplaws;
using Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps.Strategies;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions;
using Dradedor.Legacy.Core.Hardware.Contracts.Patients;
using Dradedor.Legacy.Core.Utility.Common;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;

namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2
{
    /// <summary>
    /// Converts fitting data into the ASP2 bank metadata (this file) and to and from the descriptive data stored
    /// on the processor (FittingDataConverter.DescriptiveData.cs).
    /// </summary>
    internal static partial class FittingDataConverter
    {
        public static (SystemBankMetadata, DspSystemBankMetadata) ConvertToSystemBankMetadata(int processorId, Configuration configuration, Patient patient)
        {
            var metadata = new SystemBankMetadata(processorId);
            var remoteControl = configuration.RemoteControl;
            metadata.VolumeDownEnabled = metadata.VolumeUpEnabled = remoteControl.IsVolumeCommandEnabled;
            metadata.ThresholdUpEnabled = metadata.ThresholdDownEnabled = remoteControl.IsSensitivityCommandEnabled;
            metadata.CommandSetDefaultEnabled = remoteControl.IsDefaultsCommandEnabled;
            metadata.ActivateMicrophoneEnabled = remoteControl.IsMicrophoneCommandEnabled;
            metadata.ActivateTeleCoilEnabled = remoteControl.IsTelecoilCommandEnabled;
            metadata.ActivateMicrophoneTeleCoilMixEnabled = remoteControl.IsMicrophoneTelecoilMixCommandEnabled;
            // The FineTuner talks to the processor through its telecoil, the FineTuner Echo through the wireless module.
            metadata.RemoteControlInterface = remoteControl.Type == RemoteControlType.FineTuner ? RemoteControlInterface.Telecoil
                : remoteControl.Type == RemoteControlType.FineTunerEcho ? RemoteControlInterface.WirelessModule
                : RemoteControlInterface.Off;

            // Programs 1..4 each enable their slot and fill its volume and threshold; slot 0 is the working bank.
            metadata.ProgramNumber = 1;
            for (var programNumber = 1; programNumber <= 4; programNumber++)
            {
                // Program keys outside 1..4 are ignored. An absent program disables its slot and
                // leaves that slot's volume and threshold untouched.
                var present = configuration.Programs.TryGetValue(programNumber, out var program);
                metadata.SwitchToProgramEnabled[programNumber] = present;
                if (present)
                    SetSystemBankValuesByProgram(metadata, programNumber, program);
            }

            // Any ear side other than Left yields a right configuration.
            metadata.LateralConfiguration = patient.EarSide == EarSide.Left
                ? patient.IsBilateral ? LateralConfiguration.LeftBilateral : LateralConfiguration.LeftUnilateral
                : patient.IsBilateral ? LateralConfiguration.RightBiLateral : LateralConfiguration.RightUnilateral;

            var dspMetadata = new DspSystemBankMetadata();
            dspMetadata.DataLogging.OperationMode = configuration.DataLogging.IsEnabledForProcessor;
            // The non-default ear flag is set only for Button3 processors. Any ear other than
            // Right counts as the non-default ear.
            dspMetadata.Defaults.Me1550NotOpus4 = configuration.HardwareDescription.Processor.IsButton3;
            if (configuration.HardwareDescription.Processor.IsButton3)
                dspMetadata.Defaults.Me1550OnNonDefaultEar = patient.EarSide != EarSide.Right;
            return (metadata, dspMetadata);
        }

        /// <summary>
        /// Example: a volume range of 0..10 with default 5 normalises to 0.5 and floors 31.5 to 31.
        /// </summary>
        public static void SetSystemBankValuesByProgram(SystemBankMetadata metadata, int bankNumber, Program program)
        {
            // Volume normalised to 0..1 and floored onto 0..63; threshold runs opposite to sensitivity on 0..63.
            metadata.Volumes[bankNumber] = Convert.ToInt32(Math.Floor(GetVolumeForAmplification(program.FittingMap.Volume) * 63)).Constrain(0, 63);
            // Convert.ToInt32 rounds to the nearest whole number, with halves going to even, where
            // the volume above is floored. A sensitivity of 0.75 gives 63 * 0.25 = 15.75, stored
            // as 16; a sensitivity of 1 gives 0 and a sensitivity of 0 gives 63.
            metadata.Thresholds[bankNumber] = Convert.ToInt32(63 * (1 - program.AsmConfiguration.DefaultSensitivity));
        }

        public static (ProgramBankMetadata, DspSettingMetadata) ConvertToMetadata(Program program, DataLoggingConfiguration dataLogging,
            Optional<DCoilTConfiguration> dCoilT, IReadOnlyCollection<ElectrodeChannel> electrodeChannels, double? contralateralHearingAidDelayMilliseconds)
        {
            var programBank = new ProgramBankMetadata();
            var dspSetting = new DspSettingMetadata();

            SetMetadataByProgram(dspSetting, program);
            SetMetadataByAsmConfiguration(programBank, dspSetting, program.AsmConfiguration);
            SetMetadataByFittingMap(programBank, program.FittingMap, GetAgcCompressionRatioCompensationGain(program), program.HardwareDescription.Implant, electrodeChannels);
            // An EAS map takes precedence, so the contralateral hearing aid delay is not used with
            // it.
            if (program.FittingMap is EasFittingMap easFittingMap)
            {
                SetMetadataByEasFittingMap(dspSetting, easFittingMap);
            }
            else if (contralateralHearingAidDelayMilliseconds.HasValue)
            {
                // The hearing aid delay less 1.5 ms, held to 0..8.8 ms.
                dspSetting.Defaults.BimodalDevice = true;
                // A delay of 5 ms gives 3.5 ms, 12 ms gives 8.8 ms and 1 ms gives 0.
                dspSetting.Defaults.BimodalCiDelay_ms = (contralateralHearingAidDelayMilliseconds.Value - 1.5).Constrain(0, 8.8);
            }

            dspSetting.SignalClassification.Logging = dataLogging.IsEnabledForProcessor;
            // Coil data can only be logged through a DCoilT coil.
            dspSetting.DataLogging.IgnoreDlCoil = !dataLogging.IsEnabledForCoil || !dCoilT.HasValue;
            SetMetadataByIndicatorsConfiguration(programBank.Maplaw, program.IndicatorsConfiguration);
            return (programBank, dspSetting);
        }

        /// <summary>Gain that offsets an ASM compression ratio other than 1 and other than the map's.</summary>
        private static double? GetAgcCompressionRatioCompensationGain(Program program)
        {
            var comparer = new FloatComparer(1e-6);
            double mapRatio = program.FittingMap.CompressionRatio, asmRatio = program.AsmConfiguration.CompressionRatio;
            if (!comparer.NotEqual(asmRatio, 1) || !comparer.NotEqual(asmRatio, mapRatio))
                return null;
            // The level argument falls from 67 at sensitivity 0 to 48 at sensitivity 1; a
            // sensitivity of 0.5 gives 57.5.
            return AgcCompressionRatioCompensation.CalculateCompensationGain(mapRatio, asmRatio, 67 - program.AsmConfiguration.DefaultSensitivity * 19, 100);
        }

        /// <summary>
        /// Example: minimum 2, maximum 10 and default 6 give 0.5. A default of 12 would give 1.25,
        /// which is clamped to 1.
        /// </summary>
        private static double GetVolumeForAmplification(Volume volume)
        {
            var comparer = new FloatComparer(1e-10);
            // A range of zero width counts as full volume when the default is the maximum, else as zero.
            var normalizedVolume = comparer.Equal(volume.Minimum, volume.Maximum)
                ? comparer.Equal(volume.Default, volume.Maximum) ? 1 : 0
                : (volume.Default - volume.Minimum) / (volume.Maximum - volume.Minimum);
            return normalizedVolume.Constrain(0, 1);
        }

        private static void SetMetadataByProgram(DspSettingMetadata dspSetting, Program program)
        {
            var processor = program.HardwareDescription.Processor;
            // Opus4 is tested first, so it wins if both processor flags were set. Only these two
            // processor types are accepted.
            if (processor.IsOpus4)
            {
                // Gains other than 0, 3, 6 or 9 dB throw here.
                dspSetting.Defaults.TelecoilBooster = ConvertToBoostGain(program.TelecoilGain.Value);
                // Dampening is stored as a negative attenuation for both beamformers.
                dspSetting.BeamForming.AbfOmniAttenuation_dB = -program.MicrophoneDampening.Value;
                dspSetting.BeamForming.FbfOmniAttenuation_dB = -program.MicrophoneDampening.Value;
            }
            else if (processor.IsButton3)
            {
                dspSetting.Defaults.Me1550DaiBooster = ConvertToBoostGain(program.DirectAudioInputGain.Value);
                var comparer = new FloatComparer(1e-9);
                // A level counts as on only when the comparer finds it greater than zero at a 1e-9
                // tolerance.
                bool isDaiOn = comparer.Greater(program.DirectAudioInputLevel.Value, 0);
                bool isMicrophoneOn = comparer.Greater(program.MicrophoneLevel.Value, 0);
                // Both inputs on, or both off, mix; a single active input is used alone.
                dspSetting.Defaults.Me1550MixInputSignals = isDaiOn == isMicrophoneOn ? MixInputSignals.MIXED
                    : isDaiOn ? MixInputSignals.DIRECT_AUDIO_INPUT : MixInputSignals.MICROPHONE;
            }
            else
            {
                // This is the first step of ConvertToMetadata, so an unsupported processor throws
                // before any metadata is filled.
                throw new ArgumentException($"Processor type ({processor.Type}) associated with the program is not suitable for setting ASP2 metadata.", nameof(program));
            }
        }

        /// <summary>Only 0, 3, 6 and 9 dB can be mapped.</summary>
        private static BoostGain ConvertToBoostGain(int gainDb)
        {
            switch (gainDb)
            {
                case 0: return BoostGain.BOOSTGAIN_0DB;
                case 3: return BoostGain.BOOSTGAIN_3DB;
                case 6: return BoostGain.BOOSTGAIN_6DB;
                case 9: return BoostGain.BOOSTGAIN_9DB;
                default: throw new ArgumentOutOfRangeException(nameof(gainDb), $"Unexpected gain value: {gainDb}.");
            }
        }

        private static void SetMetadataByAsmConfiguration(ProgramBankMetadata programBank, DspSettingMetadata dspSetting, AsmConfiguration asm)
        {
            var agc = programBank.AutomaticGainControl;
            agc.CompressionRatio = asm.CompressionRatio;
            // A sensitivity of 0.75 gives 75. Convert.ToUInt32 throws OverflowException for values
            // that round below zero.
            agc.SensitivityDefault = Convert.ToUInt32(100 * asm.DefaultSensitivity);
            agc.SensitivityMinimum = 0;
            agc.SensitivityMaximum = 100;

            // An automatic scene mode switches scenes and overrides the configured NR, TR and WNR modes with its own
            // strength; Off leaves them as configured.
            var scene = asm.AutomaticSceneMode;
            dspSetting.SignalClassification.Switching = scene != AutomaticSceneMode.Off;
            // With the scene mode Off, SwitchingMode keeps its previous value.
            if (scene != AutomaticSceneMode.Off)
                dspSetting.SignalClassification.SwitchingMode = scene == AutomaticSceneMode.Strong ? ScSwitchingMode.Aggressive : ScSwitchingMode.Moderate;
            var strong = scene == AutomaticSceneMode.Strong;

            var nrMode = scene != AutomaticSceneMode.Off ? strong ? NoiseReductionMode.Strong : NoiseReductionMode.Mild
                : asm.NoiseReductionMode ?? NoiseReductionMode.Off;
            SetNrMetadata(programBank.NoiseReduction, nrMode);
            // Set for every mode, including Off.
            dspSetting.AcousticMechanicalStimulation.NoiseReductionOperationMode = AmsNrOperationMode.SyncToAsicNr;

            // Transient reduction only runs together with noise reduction.
            var trMode = scene != AutomaticSceneMode.Off ? strong ? TransientReductionMode.Strong : TransientReductionMode.Mild
                : asm.TransientReductionMode.HasValue && nrMode != NoiseReductionMode.Off ? asm.TransientReductionMode.Value : TransientReductionMode.Off;
            SetTrMetadata(programBank.TransientReduction, trMode);

            // With the scene mode Off and no configured wind noise mode, the previous WNR mode is
            // kept.
            if (scene != AutomaticSceneMode.Off)
                dspSetting.WindNoiseReduction.Mode = strong ? WnrMode.Strong : WnrMode.Mild;
            else if (asm.WindNoiseReductionMode.HasValue)
                dspSetting.WindNoiseReduction.Mode = asm.WindNoiseReductionMode.Value == WindNoiseReductionMode.Strong ? WnrMode.Strong
                    : asm.WindNoiseReductionMode.Value == WindNoiseReductionMode.Mild ? WnrMode.Mild : WnrMode.Off;

            // Without a beamforming setting, none of the beamforming fields are changed.
            if (asm.BeamForming.HasValue)
            {
                var beamForming = asm.BeamForming.Value;
                var bf = dspSetting.BeamForming;
                // Fixed maps to Natural; any mode other than Omni and Fixed counts as adaptive.
                bf.OperationMode = beamForming.Mode == BeamFormingMode.Omni ? BfOperationMode.Omni
                    : beamForming.Mode == BeamFormingMode.Fixed ? BfOperationMode.Natural : BfOperationMode.Adaptive;
                // The threshold is set only in adaptive mode; any level other than Low becomes
                // High.
                if (beamForming.Mode == BeamFormingMode.Adaptive)
                    bf.AbfAutoLevelThreshold = beamForming.AdaptiveThresholdLevel == BeamFormingAdaptiveThresholdLevel.Low
                        ? BfAbfAutoLevelThreshold.Low : BfAbfAutoLevelThreshold.High;
            }
        }

        /// <summary>
        /// CopyTo overwrites only the leading elements and throws if a destination array is shorter
        /// than its source. HarmonicCodingMode needs 6 entries, GainMax 3 and ApplicationOfGain and
        /// SetSel 12. A mode outside the three cases leaves OperationMode, SetSel, the SNR limits,
        /// GainMin and FadingMode as they were.
        /// </summary>
        private static void SetNrMetadata(NoiseReductionMetadata nr, NoiseReductionMode mode)
        {
            // Shared fields are reset each time so values of an earlier mode do not carry over.
            new uint[6].CopyTo(nr.HarmonicCodingMode, 0);
            nr.ScnrRate = 149;
            nr.LpFilterCutoffFrequency = 70;
            nr.SnrMode = 0;
            nr.GainSmoothingMode = 0;
            new int[3].CopyTo(nr.GainMax, 0);
            Enumerable.Repeat(true, 12).ToArray().CopyTo(nr.ApplicationOfGain, 0);
            switch (mode)
            {
                case NoiseReductionMode.Off:
                    nr.OperationMode = NrOperationMode.Off;
                    new uint[12].CopyTo(nr.SetSel, 0);
                    new[] { -7, -7, -7 }.CopyTo(nr.SnrMin, 0);
                    new[] { -1, -1, -1 }.CopyTo(nr.SnrMax, 0);
                    new[] { -10, -10, -10 }.CopyTo(nr.GainMin, 0);
                    nr.FadingMode = 0;
                    break;
                case NoiseReductionMode.Mild:
                    nr.OperationMode = NrOperationMode.On;
                    // Compared with Mild, Strong moves channels 2..5 from set 1 to set 0.
                    new uint[] { 0, 0, 1, 1, 1, 1, 1, 1, 1, 2, 2, 2 }.CopyTo(nr.SetSel, 0);
                    new[] { -8, -8, -8 }.CopyTo(nr.SnrMin, 0);
                    new[] { 4, 4, 4 }.CopyTo(nr.SnrMax, 0);
                    new[] { -6, -6, -6 }.CopyTo(nr.GainMin, 0);
                    nr.FadingMode = 5;
                    break;
                case NoiseReductionMode.Strong:
                    nr.OperationMode = NrOperationMode.On;
                    new uint[] { 0, 0, 0, 0, 0, 0, 1, 1, 1, 2, 2, 2 }.CopyTo(nr.SetSel, 0);
                    new[] { -14, -14, -14 }.CopyTo(nr.SnrMin, 0);
                    new[] { 4, 4, 4 }.CopyTo(nr.SnrMax, 0);
                    new[] { -12, -12, -10 }.CopyTo(nr.GainMin, 0);
                    nr.FadingMode = 2;
                    break;
            }
        }

        /// <summary>
        /// Off uses 140 ms with fading 0, Mild 250 ms with fading 5, and Strong 300 ms with fading
        /// 2. The fading values match those in SetNrMetadata. Detector sensitivity and suppression
        /// extend are 1 only for Strong, and any other mode value is timed like Strong.
        /// </summary>
        private static void SetTrMetadata(TransientReductionMetadata tr, TransientReductionMode mode)
        {
            tr.OperationMode = mode == TransientReductionMode.Off ? TrOperationMode.Off : TrOperationMode.TransientReduction;
            tr.DetectorSensitivity = tr.SuppressionExtend = mode == TransientReductionMode.Strong ? 1u : 0u;
            tr.SuppressionTimeInMs = mode == TransientReductionMode.Off ? 140u : mode == TransientReductionMode.Mild ? 250u : 300u;
            tr.FadingMode = mode == TransientReductionMode.Off ? 0u : mode == TransientReductionMode.Mild ? 5u : 2u;
        }

        private static void SetMetadataByFittingMap(ProgramBankMetadata programBank, FittingMap map, double? compressionRatioCompensationGain,
            ImplantDescription implant, IReadOnlyCollection<ElectrodeChannel> electrodeChannels)
        {
            // Checked before anything is written, because the channel and stimulation steps read
            // these results with .Value.
            if (!map.Strategy.StimulationCalculationResults.HasValue)
                throw new ArgumentException("Stimulation calculation results are not provided for fitting.");

            var maplaw = programBank.Maplaw;
            // Only logarithmic and S-shaped maplaws are accepted; any other throws before the
            // volume and strategy fields are set.
            switch (map.Maplaw)
            {
                case LogarithmicMaplaw logarithmic:
                    // Pre-emphasis derives the sections from the compression factor in section 4.
                    maplaw.OperationMode = MapMaplawOperationMode.Preemphasis;
                    for (var i = 0; i < 12; i++)
                    {
                        maplaw.MaplawMaximumSection1[i] = maplaw.MaplawMaximumSection2[i] = maplaw.MaplawMaximumSection3[i] = 0;
                        maplaw.MaplawMaximumSection4[i] = 100;
                        maplaw.MaplawOutputIncrementSection2[i] = 0;
                        maplaw.MaplawOutputIncrementSection4[i] = 100;
                        maplaw.MaplawCompressionFactorSection2[i] = 0;
                        // Convert.ToUInt32 rounds the compression to a whole number, with halves
                        // to even, so 2.5 gives 2.
                        maplaw.MaplawCompressionFactorSection4[i] = Convert.ToUInt32(logarithmic.Compression);
                    }
                    break;
                case SShapedMaplaw sShaped:
                    maplaw.OperationMode = MapMaplawOperationMode.SShaped;
                    for (var i = 0; i < 12; i++)
                    {
                        maplaw.MaplawMaximumSection1[i] = 0;
                        maplaw.MaplawMaximumSection4[i] = 100;
                        // Coordinates are scaled by 100. An Anchor1 at (0.6, 0.8) gives a section
                        // 3 maximum of 60 and a section 4 increment of 100 - 80 = 20.
                        maplaw.MaplawMaximumSection3[i] = sShaped.Anchor1.X * 100;
                        maplaw.MaplawOutputIncrementSection4[i] = 100 - sShaped.Anchor1.Y * 100;
                        maplaw.MaplawMaximumSection2[i] = sShaped.Anchor2.X * 100;
                        maplaw.MaplawOutputIncrementSection2[i] = sShaped.Anchor2.Y * 100;
                    }
                    break;
                default:
                    throw new NotSupportedException($"Maplaw type '{map.Maplaw.Type}' not supported for fitting.");
            }

            if (compressionRatioCompensationGain.HasValue)
                maplaw.PreAmplification = Convert.ToUInt32(100 * Math.Pow(10, compressionRatioCompensationGain.Value * 0.05));
            maplaw.VolumeOperationMode = map.Volume.Mode == VolumeMode.IBK ? MapVolumeOperationMode.IBK
                : map.Volume.Mode == VolumeMode.RTI ? MapVolumeOperationMode.RTI : MapVolumeOperationMode.Linear;
            // Volume values are rounded to whole numbers; a negative value throws
            // OverflowException.
            maplaw.VolumeDefault = Convert.ToUInt32(map.Volume.Default);
            maplaw.VolumeMinimum = Convert.ToUInt32(map.Volume.Minimum);
            maplaw.VolumeMaximum = Convert.ToUInt32(map.Volume.Maximum);

            // Only the two parallel strategies carry CIC values; other strategies leave Cic
            // unchanged.
            switch (map.Strategy)
            {
                case Fs2ParallelStrategy fs2Parallel:
                    programBank.Cic.Alpha = fs2Parallel.CicAlpha;
                    programBank.Cic.Beta = fs2Parallel.CicBeta;
                    break;
                case HdcisParallelStrategy hdcisParallel:
                    programBank.Cic.Alpha = hdcisParallel.CicAlpha;
                    programBank.Cic.Beta = hdcisParallel.CicBeta;
                    break;
            }

            SetChannelMetadata(programBank, map, electrodeChannels);
            SetStimulationMetadata(programBank.Stimulation, map.Strategy, implant);
        }

        /// <summary>
        /// Channels without a fitting channel, or whose electrode channel is disabled, are off. Fine structure
        /// channels play their channel specific sampling sequence (the burst amplitudes), the others the envelope.
        /// </summary>
        private static void SetChannelMetadata(ProgramBankMetadata programBank, FittingMap map, IReadOnlyCollection<ElectrodeChannel> electrodeChannels)
        {
            FilterBankMetadata filterBank = programBank.FilterBank;
            MaplawMetadata maplaw = programBank.Maplaw;
            ChannelProcessingMetadata cp = programBank.ChannelProcessing;
            // Every one of the 12 channels is reset first, so channels the map does not name stay
            // off with zero frequencies, amplitudes and sequence.
            for (var i = 0; i < 12; i++)
            {
                cp.ChannelOperationMode[i] = CpChannelOperationMode.Off;
                filterBank.MinimumFrequency[i] = filterBank.MaximumFrequency[i] = 0;
                maplaw.PulsePhaseDuration[i] = maplaw.AmplitudeMcl[i] = maplaw.AmplitudeThr[i] = 0;
                Array.Clear(cp.ChannelSpecificSamplingSequence[i], 0, cp.ChannelSpecificSamplingSequence[i].Length);
            }

            var burstAmplitudes = map.Strategy.StimulationCalculationResults.Value.BurstAmplitudes;
            foreach (var fittingChannel in map.FittingChannels)
            {
                // The electrode channel index is used directly into the 12-element arrays; an
                // index past their end throws.
                var index = fittingChannel.ElectrodeChannel.Index;
                // A null collection disables no channel, and an index absent from the collection
                // counts as enabled.
                if (electrodeChannels != null && electrodeChannels.Any(c => c.Index == index && !c.IsEnabled))
                    continue;
                // Without a band, the channel is still switched on but its frequency limits stay
                // 0.
                if (map.FrequencyBandDistribution.BandsByElectrodeChannelIndex.TryGetValue(index, out var band))
                {
                    filterBank.MinimumFrequency[index] = Convert.ToUInt32(band.LowerFrequency);
                    filterBank.MaximumFrequency[index] = Convert.ToUInt32(band.UpperFrequency);
                }

                // Values are scaled by 1e6; a phase duration of 30e-6 gives 30.
                maplaw.PulsePhaseDuration[index] = fittingChannel.Stimulation.PhaseDuration * 1e6;
                maplaw.AmplitudeMcl[index] = fittingChannel.Stimulation.Mcl * 1e6;
                maplaw.AmplitudeThr[index] = fittingChannel.Stimulation.Thr * 1e6;
                cp.ChannelOperationMode[index] = fittingChannel.IsFineStructure ? CpChannelOperationMode.Csss : CpChannelOperationMode.Env;
                if (!fittingChannel.IsFineStructure)
                    continue;
                // The last sampling interval stays zero.
                var sequence = cp.ChannelSpecificSamplingSequence[index];
                // Stops at the shorter of the sequence less one and the burst row for this index.
                // A channel with no row, or a short row, keeps the zeros cleared above.
                for (var j = 0; j < sequence.Length - 1 && index < burstAmplitudes.Count && j < burstAmplitudes[index].Count; j++)
                    sequence[j] = burstAmplitudes[index][j];
            }
        }

        private static void SetStimulationMetadata(StimulationMetadata stimulation, StrategyBase strategy, ImplantDescription implant)
        {
            // Anything other than biphasic is sent as triphasic, and anything other than
            // cathodic-first as anodic.
            stimulation.PulseShape = strategy.PulseShape == PulseShape.Biphasic ? StmPulseShape.Biphasic : StmPulseShape.Triphasic;
            stimulation.PulsePolarity = strategy.PulsePolarity == PulsePolarity.CathodicFirst ? StmSignumFirstPhase.Cathodic : StmSignumFirstPhase.Anodic;

            var comparer = new FloatComparer(1e-7);
            // Each gap is matched within 1e-7, so 10.05e-6 maps to Ipg10. Any gap matching none of
            // 0, 10, 20 or 30 µs, such as 15e-6, maps to Ipg2_1.
            stimulation.InterPhaseGap = comparer.Equal(strategy.InterPhaseGap, 0) ? StmInterPhaseGap.Ipg0
                : comparer.Equal(strategy.InterPhaseGap, 10e-6) ? StmInterPhaseGap.Ipg10
                : comparer.Equal(strategy.InterPhaseGap, 20e-6) ? StmInterPhaseGap.Ipg20
                : comparer.Equal(strategy.InterPhaseGap, 30e-6) ? StmInterPhaseGap.Ipg30
                : StmInterPhaseGap.Ipg2_1;
            stimulation.ImplantOperationMode = strategy.StimulationMode == StimulationMode.Simultaneous
                ? StmImplantOperationMode.Simultaneous : StmImplantOperationMode.Sequential;

            var results = strategy.StimulationCalculationResults.Value;
            var groupCount = results.PulseGroups.Count;
            stimulation.StaticDuration = results.StaticDuration * 1e6;
            // The group arrays are replaced and sized to this strategy's group count, so no groups
            // from earlier data remain.
            stimulation.SequenceRamGroups = new uint[groupCount][];
            stimulation.SequenceRamGroupsCount = new uint[groupCount];
            stimulation.SequenceRamGroupsTime = new double[groupCount];
            for (var g = 0; g < groupCount; g++)
            {
                var group = results.PulseGroups[g];
                stimulation.SequenceRamGroups[g] = group.Channels.Select(c => (uint)c).ToArray();
                stimulation.SequenceRamGroupsCount[g] = group.NumberOfPlayedChannels;
                // Durations are scaled by 1e6; 0.5e-3 gives 500.
                stimulation.SequenceRamGroupsTime[g] = group.Duration * 1e6;
            }

            stimulation.DatawordProtocol = GetStmDatawordProtocol(implant.DataProtocolType);
            stimulation.ImplantType = GetStmImplantType(implant.Type);
            stimulation.ImplantId = implant.Id;
            stimulation.UseDesiredPulseDistance = true;
        }

        /// <summary>
        /// The Dp40 protocols bear the same names on both sides. The implant table names three protocols by
        /// generation; they are the three the stimulation assembly accepts, which ties Dp40C to the C40, Dp40+ to
        /// the C40+ and Dp40++ to the Pulsar (a Proto3 implant).
        /// </summary>
        private static StmDatawordProtocol GetStmDatawordProtocol(DataProtocolType type)
        {
            switch (type)
            {
                case DataProtocolType.Proto1: return StmDatawordProtocol.Dp40C;
                case DataProtocolType.Proto2: return StmDatawordProtocol.Dp40Plus;
                case DataProtocolType.Proto3: return StmDatawordProtocol.Dp40PlusPlus;
                default:
                    // Any other protocol type maps to the stimulation protocol with the same enum
                    // name; if no name matches, it throws.
                    if (Enum.TryParse(type.ToString(), out StmDatawordProtocol protocol))
                        return protocol;
                    throw new ArgumentException($"Data protocol type '{type}' not supported for fitting.");
            }
        }

        private static StmImplantType GetStmImplantType(ImplantType type)
        {
            switch (type)
            {
                // C40H and C41 share the C40 implant type.
                case ImplantType.C40: case ImplantType.C40H: case ImplantType.C41: return StmImplantType.C40;
                case ImplantType.C40Plus: return StmImplantType.C40PLUS;
                case ImplantType.Pulsar: return StmImplantType.PULSAR;
                case ImplantType.Sonata: case ImplantType.SonataTi100: case ImplantType.Sonata2: return StmImplantType.SONATA;
                // The stimulation assembly sets the implant type again from the data word protocol.
                default: return StmImplantType.FUTURE;
            }
        }

        private static void SetMetadataByEasFittingMap(DspSettingMetadata dspSetting, EasFittingMap easMap)
        {
            var ams = dspSetting.AcousticMechanicalStimulation;
            ams.AcousticStimulationOperationMode = true;
            // Acoustic channels index Compressor and MaximumAllowedOutpow_dBSPL by position, so
            // more channels than those arrays hold throws.
            for (var i = 0; i < easMap.AcousticChannels.Count; i++)
            {
                var channel = easMap.AcousticChannels[i];
                var compressor = ams.Compressor[i];
                compressor.AttackTime_ms = channel.AttackTimeMilliseconds;
                compressor.ReleaseTime_ms = channel.ReleaseTimeMilliseconds;
                compressor.ExpansionThreshold_dBSPL = channel.ExpansionThreshold;
                compressor.ExpansionRatio = channel.ExpansionRatio;
                compressor.CompressionThreshold_dBSPL = channel.CompressionThreshold;
                compressor.CompressionRatio = channel.CompressionRatio;
                compressor.MaximumGain_dB = channel.Gain;
                ams.MaximumAllowedOutpow_dBSPL[i] = channel.MaximumOutput;
            }

            // The volume starts at the minimum.
            ams.VolStart_Ams = ams.VolMin_Ams = easMap.MinimumVolume;
            ams.VolMax_Ams = easMap.MaximumVolume;
        }

        private static void SetMetadataByIndicatorsConfiguration(MaplawMetadata maplaw, IndicatorsConfiguration indicators)
        {
            maplaw.BeepConfirmation = indicators.IsConfirmationAlertEnabled;
            maplaw.BeepWarning = indicators.IsWarningAlertEnabled;
            // Alert loudness levels count from 1, so level 3 is stored as 2.
            maplaw.BeepVolume = (uint)(indicators.LoudnessLevelAlert - 1);
            maplaw.LedSignalBatteryEmpty = indicators.IsBatteryEmptyBlinkLedEnabled;
            // A missing status LED setting turns the LED off.
            maplaw.LedSignalProcessorOn = indicators.IsStatusLedEnabled ?? false;
            maplaw.LedSignalConfirmation = maplaw.LedSignalWarning = indicators.IsWarningConfirmationLedEnabled;
            // The program change LED is always on, whatever the configuration says.
            maplaw.LedSignalProgramChange = true;
        }
    }
}
