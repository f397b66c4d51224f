/*
 * Fills ASP2 signal-processing metadata objects from a fitting configuration, a program, its
 * fitting map and the patient's ear data. It has two paths. System-bank calls write
 * remote-control, program-switching, volume and threshold fields into metadata the caller already
 * owns. `CreateProgramMetadata` builds a new program-bank and DSP-setting pair and passes it
 * through a fixed chain of setters for processor, ASM, fitting map, EAS or bimodal, data logging
 * and indicator settings. Many setters reset fields to fixed values before writing configured
 * ones, so results do not depend on what the objects held before. Where a source value has no
 * matching case, the target field is left as it was.
 */
using System;
using System.Collections.Generic;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts.Configurations;
using Dradedor.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Fitting.Contracts.FittingMaps.Maplaws;
using Dradedor.Core.Fitting.Contracts.FittingMaps.Strategies;
using Dradedor.Core.Fitting.HardwareDescriptions;
using Dradedor.Core.Hardware.Contracts.Patients;
using Dradedor.Core.Hardware.Implants;
using Dradedor.Core.Utility.Common;
using Dradedor.SignalProcessing.Asp2.Metadata;
using VolumeMode = Dradedor.Core.CommonTypes.VolumeMode;

namespace Dradedor.Core.Hardware.Processors.Asp2
{
    /// <summary>
    /// Holds no state of its own, so calls only affect one another through the metadata objects the
    /// caller passes in.
    /// </summary>
    internal static class MetadataConverter
    {
        /// <summary>
        /// Mutates the given system-bank metadata in place. Banks 1 to 4 are filled from the
        /// configured programs, while bank 0 is left to `SetSystemBankMetadataForWorkingBank`.
        /// </summary>
        public static void SetSystemBankMetadata(SystemBankMetadata metadata, Configuration configuration, Patient patient)
        {
            var remoteControlConfiguration = configuration.RemoteControl;
            metadata.VolumeDownEnabled = metadata.VolumeUpEnabled = remoteControlConfiguration.IsVolumeCommandEnabled;
            metadata.ThresholdUpEnabled = metadata.ThresholdDownEnabled = remoteControlConfiguration.IsSensitivityCommandEnabled;
            metadata.CommandSetDefaultEnabled = remoteControlConfiguration.IsDefaultsCommandEnabled;
            metadata.ActivateMicrophoneEnabled = remoteControlConfiguration.IsMicrophoneCommandEnabled;
            metadata.ActivateTeleCoilEnabled = remoteControlConfiguration.IsTelecoilCommandEnabled;
            metadata.ActivateMicrophoneTeleCoilMixEnabled = remoteControlConfiguration.IsMicrophoneTelecoilMixCommandEnabled;
            // Only the two known remote types map to an interface; any other type value turns the
            // remote interface off.
            switch (remoteControlConfiguration.Type)
            {
                case RemoteControlType.ButtonV1:
                    metadata.RemoteControlInterface = RemoteControlInterface.ButtonV1Interface;
                    break;
                case RemoteControlType.LnsV1:
                    metadata.RemoteControlInterface = RemoteControlInterface.LnsV1Interface;
                    break;
                default:
                    metadata.RemoteControlInterface = RemoteControlInterface.Disabled;
                    break;
            }

            // Program 1 is always the selected program, whether or not program 1 is configured.
            metadata.ProgramNumber = 1;
            // Program numbers 1 to 4 index `SwitchToProgramEnabled`, `Volumes` and `Thresholds`
            // directly. A missing program is only disabled for switching, and its volume and
            // threshold slots keep their previous values.
            for (byte programNumber = 1; programNumber <= 4; programNumber++)
            {
                if (configuration.Programs.TryGetValue(programNumber, out Program program))
                {
                    metadata.SwitchToProgramEnabled[programNumber] = true;
                    SetSystemBankValuesByProgram(metadata, programNumber, program);
                }
                else
                {
                    metadata.SwitchToProgramEnabled[programNumber] = false;
                }
            }

            // Only the two listed ear sides are handled. For any other `EarSide` value,
            // `LateralConfiguration` keeps whatever it held before.
            switch (patient.EarSide)
            {
                case EarSide.EitherOrLeft:
                    metadata.LateralConfiguration = patient.IsBilateral ? LateralConfiguration.Ld_BothAndLeftEar : LateralConfiguration.Ld_LeftEarOnly;
                    break;
                case EarSide.Right:
                    metadata.LateralConfiguration = patient.IsBilateral ? LateralConfiguration.Ld_RightAndLeftEarParallel : LateralConfiguration.Ld_RightEarOnly;
                    break;
            }
        }

        /// <summary>
        /// Data logging is copied for every processor, but the ear-side default is written only for
        /// Button3 processors. For other processors that field stays unchanged.
        /// </summary>
        public static void SetDspSystemBankMetadata(DspSystemBankMetadata metadata, Configuration configuration, Patient patient)
        {
            metadata.DataLogging.OperationMode = configuration.DataLogging.IsEnabledForProcessor;
            if (configuration.HardwareDescription.Processor.IsButton3)
            {
                // True for every ear side except Right, including `EitherOrLeft`.
                metadata.Defaults.Me1550OnNonDefaultEar = patient.EarSide != EarSide.Right;
            }
        }

        /// <summary>
        /// Writes the program's volume and threshold into slot 0, the working bank, using the same
        /// scaling as the numbered banks.
        /// </summary>
        public static void SetSystemBankMetadataForWorkingBank(SystemBankMetadata metadata, Program program)
        {
            SetSystemBankValuesByProgram(metadata, 0, program);
        }

        /// <summary>
        /// Returns freshly created metadata objects, so nothing from an earlier program carries
        /// over. The setters run in order, and the indicator step writes into
        /// `programMetadata.Maplaw` after the fitting-map step has already filled it. Throws if the
        /// processor type, a gain value, the maplaw type, the data protocol or the implant type is
        /// unsupported, or if stimulation results are missing.
        /// </summary>
        public static (ProgramBankMetadata ProgramBankMetadata, DspSettingMetadata DspSettingMetadata) CreateProgramMetadata(Program program, DataLoggingConfiguration dataLoggingConfiguration, double? contralateralHearingAidDelayMilliseconds)
        {
            var programMetadata = new ProgramBankMetadata();
            var dspSettingMetadata = new DspSettingMetadata();

            SetMetadataByProgram(dspSettingMetadata, program);
            SetMetadataByAsmConfiguration(programMetadata, dspSettingMetadata, program.AsmConfiguration);
            SetMetadataByFittingMap(programMetadata, program.FittingMap, program.GetAgcCompressionRatioCompensationGain(), program.HardwareDescription.Implant);
            // EAS maps and bimodal settings are exclusive. When the map is EAS, the contralateral
            // delay is ignored even if one is given.
            if (program.FittingMap is EasFittingMap easFittingMap)
            {
                SetMetadataByEasFittingMap(dspSettingMetadata, easFittingMap);
            }
            else if (contralateralHearingAidDelayMilliseconds.HasValue)
            {
                dspSettingMetadata.Defaults.BimodalDevice = true;
                // Subtracts 1.5 ms and keeps the result in 0 to 8.8 ms. For example, 5 ms gives
                // 3.5, 0.5 ms gives 0 (from -1), and 12 ms gives 8.8 (from 10.5).
                dspSettingMetadata.Defaults.BimodalCiDelay_ms = (contralateralHearingAidDelayMilliseconds.Value - 1.5).Clamp(0, 8.8);
            }

            dspSettingMetadata.SignalClassification.Logging = dataLoggingConfiguration.IsEnabledForProcessor;
            // The coil flag is inverted: logging enabled for the coil means `IgnoreDlCoil` is
            // false.
            dspSettingMetadata.DataLogging.IgnoreDlCoil = !dataLoggingConfiguration.IsEnabledForCoil;

            // Set metadata values for MapLaw settings driven by program configuration
            SetMetadataByIndicatorsConfiguration(programMetadata.Maplaw, program.IndicatorsConfiguration);

            return (programMetadata, dspSettingMetadata);
        }

        /// <summary>
        /// `bankNumber` is a direct index, where 0 is the working bank and 1 to 4 are program
        /// banks. Both values are scaled to a 0 to 63 range.
        /// </summary>
        private static void SetSystemBankValuesByProgram(SystemBankMetadata metadata, int bankNumber, Program program)
        {
            // The normalized volume is floored, not rounded. With minimum 0, maximum 10 and
            // default 7, the result is 0.7 × 63 = 44.1, which floors to 44.
            metadata.Volumes[bankNumber] = Convert.ToInt32(Math.Floor(GetVolumeForAmplification(program.FittingMap.Volume) * 63)).Clamp(0, 63);
            // A higher sensitivity gives a lower threshold. `Convert.ToInt32` rounds to nearest
            // with ties to even, so sensitivity 0.75 gives 63 × 0.25 = 15.75, which rounds to 16.
            // This value is not clamped.
            metadata.Thresholds[bankNumber] = Convert.ToInt32(63 * (1 - program.AsmConfiguration.DefaultSensitivity));
        }

        /// <summary>
        /// Maps the default volume to a fraction of the minimum-to-maximum range, clamped to 0 to
        /// 1, so a default outside the range does not push the result beyond the ends.
        /// </summary>
        private static double GetVolumeForAmplification(Volume volume)
        {
            var comparer = new FloatComparer(1e-10);
            var @default = volume.Default;
            // An empty range (minimum equal to maximum, compared through the FloatComparer) would
            // divide by zero. It is treated as 1 when the default sits at the maximum and 0
            // otherwise.
            var normalizedVolume = comparer.Equal(volume.Minimum, volume.Maximum)
                ? comparer.Equal(@default, volume.Maximum) ? 1 : 0
                : (@default - volume.Minimum) / (volume.Maximum - volume.Minimum);

            return normalizedVolume.Clamp(0, 1);
        }

        /// <summary>
        /// Each processor family sets its own fields, and any other processor type throws. Opus4
        /// uses the telecoil gain and microphone dampening, while Button3 uses the direct-audio
        /// gain and input levels.
        /// </summary>
        private static void SetMetadataByProgram(DspSettingMetadata dspSetting, Program program)
        {
            if (program.HardwareDescription.Processor.IsOpus4)
            {
                dspSetting.Defaults.TelecoilBooster = ConvertToBoostGain(program.TelecoilGain.Value);
                // Dampening is stored as a negative attenuation. A dampening of 6 gives -6 dB for
                // both the adaptive and the fixed beamformer.
                dspSetting.BeamForming.AbfOmniAttenuation_dB = -program.MicrophoneDampening.Value;
                dspSetting.BeamForming.FbfOmniAttenuation_dB = -program.MicrophoneDampening.Value;
            }
            else if (program.HardwareDescription.Processor.IsButton3)
            {
                dspSetting.Defaults.Me1550DaiBooster = ConvertToBoostGain(program.DirectAudioInputGain.Value);
                var comparer = new FloatComparer(1e-9);
                // An input counts as on only if its level is above 0, beyond the comparer's
                // margin. A level at or near 0 counts as off.
                bool isDaiOn = comparer.Greater(program.DirectAudioInputLevel.Value, 0);
                bool isMicrophoneOn = comparer.Greater(program.MicrophoneLevel.Value, 0);
                // `CccEnabled` is the result when both inputs are on or both are off. Only a
                // single active input selects one of the disabled modes below.
                dspSetting.Defaults.Me1550MixInputSignals = MixInputSignals.CccEnabled;
                if (isDaiOn && !isMicrophoneOn)
                {
                    dspSetting.Defaults.Me1550MixInputSignals = MixInputSignals.CcDisabled;
                }
                else if (isMicrophoneOn && !isDaiOn)
                {
                    dspSetting.Defaults.Me1550MixInputSignals = MixInputSignals.CccDisabled;
                }
            }
            else
            {
                throw new ArgumentException($"Processor type ({program.HardwareDescription.Processor.Type}) associated with the program is not suitable for setting ASP2 metadata.", nameof(program));
            }
        }

        /// <summary>
        /// Accepts only 0, 3, 6 or 9 dB. Any other gain, such as 4, throws instead of being rounded
        /// to the nearest step.
        /// </summary>
        private static BoostGain ConvertToBoostGain(int gainDb)
        {
            switch (gainDb)
            {
                case 0:
                    return BoostGain.Plus0Db;

                case 3:
                    return BoostGain.Plus3Db;

                case 6:
                    return BoostGain.Plus6Db;

                case 9:
                    return BoostGain.Plus9Db;

                default:
                    throw new ArgumentOutOfRangeException(nameof(gainDb), $"Unexpected gain value: {gainDb}.");
            }
        }

        /// <summary>
        /// Fans one ASM configuration out to six sub-blocks across both metadata objects. Noise
        /// reduction also writes to the acoustic-mechanical block of `dspSetting`.
        /// </summary>
        private static void SetMetadataByAsmConfiguration(ProgramBankMetadata programBank, DspSettingMetadata dspSetting, AsmConfiguration asmConfiguration)
        {
            SetAgcMetadataByAsmConfiguration(programBank.AutomaticGainControl, asmConfiguration);
            SetScMetadataByAsmConfiguration(dspSetting.SignalClassification, asmConfiguration);
            SetNrMetadataByAsmConfiguration(programBank.NoiseReduction, dspSetting.AcousticMechanicalStimulation, asmConfiguration);
            SetTrMetadataByAsmConfiguration(programBank.TransientReduction, asmConfiguration);
            SetWnrMetadataByAsmConfiguration(dspSetting.WindNoiseReduction, asmConfiguration);
            SetBfMetadataByAsmConfiguration(dspSetting.BeamForming, asmConfiguration);
        }

        private static void SetAgcMetadataByAsmConfiguration(AutomaticGainControlMetadata metadata, AsmConfiguration asmConfiguration)
        {
            metadata.CompressionRatio = asmConfiguration.CompressionRatio;
            // A sensitivity of 0.75 gives 75 within a fixed 0 to 100 range. Values outside 0 to 1
            // produce values outside that range, and a negative product makes `Convert.ToUInt32`
            // throw `OverflowException`.
            metadata.SensitivityDefault = Convert.ToUInt32(100 * asmConfiguration.DefaultSensitivity);
            metadata.SensitivityMinimum = 0;
            metadata.SensitivityMaximum = 100;
        }

        /// <summary>
        /// `SwitchingMode` is written only when switching is on. For Off, or for any unlisted scene
        /// mode, the previous `SwitchingMode` stays.
        /// </summary>
        private static void SetScMetadataByAsmConfiguration(DspSettingSignalClassificationMetadata metadata, AsmConfiguration asmConfiguration)
        {
            switch (asmConfiguration.AutomaticSceneMode)
            {
                case AutomaticSceneMode.Off:
                    metadata.Switching = false;
                    break;
                case AutomaticSceneMode.WnrInControl:
                    metadata.Switching = true;
                    metadata.SwitchingMode = ScSwitchingMode.WithWnr;
                    break;
                case AutomaticSceneMode.ScInControl:
                    metadata.Switching = true;
                    metadata.SwitchingMode = ScSwitchingMode.WithoutWnr;
                    break;
            }
        }

        /// <summary>
        /// The automatic scene mode takes precedence: WNR control forces Mild and SC control forces
        /// Moderate. The configured noise-reduction mode is used only when neither applies, and Off
        /// is the default when it is absent.
        /// </summary>
        private static void SetNrMetadataByAsmConfiguration(NoiseReductionMetadata nrMetadata, DspSettingAcousticMechanicalStimulationMetadata amsMetadata, AsmConfiguration asmConfiguration)
        {
            // Apply default value
            NoiseReductionMode mode = NoiseReductionMode.Off;
            if (asmConfiguration.AutomaticSceneMode == AutomaticSceneMode.WnrInControl)
            {
                mode = NoiseReductionMode.Mild;
            }
            else if (asmConfiguration.AutomaticSceneMode == AutomaticSceneMode.ScInControl)
            {
                mode = NoiseReductionMode.Moderate;
            }
            else if (asmConfiguration.NoiseReductionMode != null)
            {
                mode = asmConfiguration.NoiseReductionMode.Value;
            }

            // These fields are reset to the same values for every mode before the mode-specific
            // fields are written. `CopyTo` writes from index 0 and throws `ArgumentException` if a
            // destination array is shorter than the source, which is 6, 3 or 12 elements here.
            new uint[6].CopyTo(nrMetadata.HarmonicCodingMode, 0);
            nrMetadata.ScnrRate = 149;
            nrMetadata.LpFilterCutoffFrequency = 70;
            nrMetadata.SnrMode = 0;
            nrMetadata.GainSmoothingMode = 0;
            new int[3].CopyTo(nrMetadata.GainMax, 0);
            new bool[] { true, true, true, true, true, true, true, true, true, true, true, true }.CopyTo(nrMetadata.ApplicationOfGain, 0);

            // Each branch overwrites the same five field groups, so switching modes leaves no
            // stale values. Mild and Moderate differ in the 12 per-channel `SetSel` entries, the
            // SNR and gain floors, and the fading mode.
            switch (mode)
            {
                case NoiseReductionMode.Off:
                    nrMetadata.OperationMode = NrOperationMode.Zero;
                    new uint[12].CopyTo(nrMetadata.SetSel, 0);
                    new[] { -7, -7, -7 }.CopyTo(nrMetadata.SnrMin, 0);
                    new[] { -1, -1, -1 }.CopyTo(nrMetadata.SnrMax, 0);
                    new[] { -10, -10, -10 }.CopyTo(nrMetadata.GainMin, 0);
                    nrMetadata.FadingMode = 0;
                    break;
                case NoiseReductionMode.Mild:
                    nrMetadata.OperationMode = NrOperationMode.One;
                    new uint[] { 0, 0, 1, 1, 1, 1, 1, 1, 1, 2, 2, 2 }.CopyTo(nrMetadata.SetSel, 0);
                    new[] { -8, -8, -8 }.CopyTo(nrMetadata.SnrMin, 0);
                    new[] { 4, 4, 4 }.CopyTo(nrMetadata.SnrMax, 0);
                    new[] { -6, -6, -6 }.CopyTo(nrMetadata.GainMin, 0);
                    nrMetadata.FadingMode = 5;
                    break;
                case NoiseReductionMode.Moderate:
                    nrMetadata.OperationMode = NrOperationMode.One;
                    new uint[] { 0, 0, 0, 0, 0, 0, 1, 1, 1, 2, 2, 2 }.CopyTo(nrMetadata.SetSel, 0);
                    new[] { -14, -14, -14 }.CopyTo(nrMetadata.SnrMin, 0);
                    new[] { 4, 4, 4 }.CopyTo(nrMetadata.SnrMax, 0);
                    new[] { -12, -12, -10 }.CopyTo(nrMetadata.GainMin, 0);
                    nrMetadata.FadingMode = 2;
                    break;
            }

            // Written the same way for every noise-reduction mode.
            amsMetadata.NoiseReductionOperationMode = AmsNrOperationMode.NoiseReductionOperationMode;
        }

        /// <summary>
        /// The scene mode takes precedence here as well. A configured transient-reduction mode is
        /// honored only when a noise-reduction mode is also set and is not Off. For example, TR
        /// Moderate with NR Off resolves to TR Off.
        /// </summary>
        private static void SetTrMetadataByAsmConfiguration(TransientReductionMetadata metadata, AsmConfiguration asmConfiguration)
        {
            // Apply default value
            TransientReductionMode mode = TransientReductionMode.Off;
            if (asmConfiguration.AutomaticSceneMode == AutomaticSceneMode.WnrInControl)
            {
                mode = TransientReductionMode.Mild;
            }
            else if (asmConfiguration.AutomaticSceneMode == AutomaticSceneMode.ScInControl)
            {
                mode = TransientReductionMode.Moderate;
            }
            else if (asmConfiguration.TransientReductionMode != null &&
                     asmConfiguration.NoiseReductionMode != null &&
                     asmConfiguration.NoiseReductionMode.Value != NoiseReductionMode.Off)
            {
                mode = asmConfiguration.TransientReductionMode.Value;
            }

            // Every branch sets all five fields, including a suppression time even when reduction
            // is off (140 ms).
            switch (mode)
            {
                case TransientReductionMode.Off:
                    metadata.OperationMode = TrOperationMode.Off;
                    metadata.DetectorSensitivity = 0;
                    metadata.SuppressionExtend = 0;
                    metadata.SuppressionTime_ms = 140;
                    metadata.FadingMode = 0;
                    break;
                case TransientReductionMode.Mild:
                    metadata.OperationMode = TrOperationMode.On;
                    metadata.DetectorSensitivity = 0;
                    metadata.SuppressionExtend = 0;
                    metadata.SuppressionTime_ms = 250;
                    metadata.FadingMode = 5;
                    break;
                case TransientReductionMode.Moderate:
                    metadata.OperationMode = TrOperationMode.On;
                    metadata.DetectorSensitivity = 1;
                    metadata.SuppressionExtend = 1;
                    metadata.SuppressionTime_ms = 300;
                    metadata.FadingMode = 2;
                    break;
            }
        }

        /// <summary>
        /// Unlike noise and transient reduction, nothing is reset here. With no scene mode in
        /// control and no configured wind mode, `metadata.Mode` keeps its earlier value.
        /// </summary>
        private static void SetWnrMetadataByAsmConfiguration(DspSettingWindNoiseReductionMetadata metadata, AsmConfiguration asmConfiguration)
        {
            if (asmConfiguration.AutomaticSceneMode == AutomaticSceneMode.WnrInControl)
            {
                metadata.Mode = WnrMode.Mild;
            }
            else if (asmConfiguration.AutomaticSceneMode == AutomaticSceneMode.ScInControl)
            {
                metadata.Mode = WnrMode.Moderate;
            }
            else if (asmConfiguration.WindNoiseReductionMode != null)
            {
                switch (asmConfiguration.WindNoiseReductionMode)
                {
                    case WindNoiseReductionMode.Off:
                        metadata.Mode = WnrMode.Off;
                        break;
                    case WindNoiseReductionMode.Mild:
                        metadata.Mode = WnrMode.Mild;
                        break;
                    case WindNoiseReductionMode.Moderate:
                        metadata.Mode = WnrMode.Moderate;
                        break;
                }
            }
        }

        /// <summary>
        /// A missing beamforming setting leaves the whole beamforming block untouched, including
        /// the attenuations already written by the processor step.
        /// </summary>
        private static void SetBfMetadataByAsmConfiguration(DspSettingBeamFormingMetadata metadata, AsmConfiguration asmConfiguration)
        {
            if (asmConfiguration.BeamForming == null)
            {
                return;
            }

            BeamForming beamForming = asmConfiguration.BeamForming.Value;
            switch (beamForming.Mode)
            {
                case BeamFormingMode.Omnidirectional:
                    metadata.OperationMode = BfOperationMode.Omni;
                    break;
                case BeamFormingMode.Adaptive:
                    metadata.OperationMode = BfOperationMode.Adaptive;
                    break;
                case BeamFormingMode.Automatic:
                    // An automatic threshold level selects `AutomaticForbidden`, and a fixed level
                    // selects `AutomaticAllowed`. Omnidirectional and adaptive modes do not touch
                    // `AbfAutoLevelThreshold`.
                    if (beamForming.AdaptiveThresholdLevel == BeamFormingAdaptiveThresholdLevel.Automatic)
                    {
                        metadata.OperationMode = BfOperationMode.AutomaticForbidden;
                        metadata.AbfAutoLevelThreshold = BfAbfAutoLevelThreshold.Automatic;
                    }
                    else
                    {
                        metadata.OperationMode = BfOperationMode.AutomaticAllowed;

                        switch (beamForming.AdaptiveThresholdLevel)
                        {
                            case BeamFormingAdaptiveThresholdLevel.Automatic:
                                metadata.AbfAutoLevelThreshold = BfAbfAutoLevelThreshold.Automatic;
                                break;
                            case BeamFormingAdaptiveThresholdLevel.MusicAndSpeechInNoise:
                                metadata.AbfAutoLevelThreshold = BfAbfAutoLevelThreshold.MusicAndSpeechInNoise;
                                break;
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// The stimulation results are checked up front because the channel and stimulation steps
        /// read `StimulationCalculationResults.Value` directly. Order matters: the channel step
        /// resets per-channel maplaw arrays in the same `Maplaw` block the maplaw step filled.
        /// </summary>
        private static void SetMetadataByFittingMap(ProgramBankMetadata programBank, FittingMap map, double? compressionRatioCompensationGain, ImplantDescription implantDescription)
        {
            if (map.Strategy.StimulationCalculationResults == null)
            {
                throw new ArgumentException("Stimulation calculation results are not provided for fitting.");
            }

            SetMaplawMetadataByFittingMap(programBank.Maplaw, map, compressionRatioCompensationGain);
            SetCicMetadataByFittingMap(programBank.Cic, map);
            SetChannelSpecificMetadataByFittingMap(programBank.FilterBank, programBank.Maplaw, programBank.ChannelProcessing, map);
            SetStimulationMetadataByFittingMap(programBank.Stimulation, map, implantDescription);
        }

        /// <summary>
        /// Writes all 12 channel slots with the same maplaw shape. Per-channel amplitudes and phase
        /// durations come later, from the channel step.
        /// </summary>
        private static void SetMaplawMetadataByFittingMap(MaplawMetadata metadata, FittingMap map, double? compressionRatioCompensationGain)
        {
            // Set maplaw-specific metadata
            switch (map.Maplaw)
            {
                case LogarithmicMaplaw logarithmicMaplaw:
                    metadata.OperationMode = MapMaplawOperationMode.On;

                    // A logarithmic maplaw uses only section 4. Sections 1 to 3 and the section 2
                    // increment are zeroed, and the compression is rounded to an unsigned integer.
                    for (int fittingChannelIndex = 0; fittingChannelIndex < 12; fittingChannelIndex++)
                    {
                        metadata.MaplawMaximumSection1[fittingChannelIndex] = 0;
                        metadata.MaplawMaximumSection2[fittingChannelIndex] = 0;
                        metadata.MaplawMaximumSection3[fittingChannelIndex] = 0;
                        metadata.MaplawMaximumSection4[fittingChannelIndex] = 100;
                        metadata.MaplawOutputIncrementSection2[fittingChannelIndex] = 0;
                        metadata.MaplawOutputIncrementSection4[fittingChannelIndex] = 100;
                        metadata.MaplawCompressionFactorSection2[fittingChannelIndex] = 0;
                        metadata.MaplawCompressionFactorSection4[fittingChannelIndex] = Convert.ToUInt32(logarithmicMaplaw.Compression);
                    }

                    break;
                case SShapedMaplaw sShapedMaplaw:
                    metadata.OperationMode = MapMaplawOperationMode.SShaped;

                    // Anchor coordinates are scaled from fractions to percent. For example,
                    // Anchor1 (0.6, 0.8) and Anchor2 (0.3, 0.1) give section 3 maximum 60, section
                    // 4 increment 20 (100 - 80), section 2 maximum 30 and section 2 increment 10.
                    double inputAnchor1X = sShapedMaplaw.Anchor1.X * 100;
                    double outputAnchor1Y = sShapedMaplaw.Anchor1.Y * 100;
                    double inputAnchor2X = sShapedMaplaw.Anchor2.X * 100;
                    double outputAnchor2Y = sShapedMaplaw.Anchor2.Y * 100;

                    for (int fittingChannelIndex = 0; fittingChannelIndex < 12; fittingChannelIndex++)
                    {
                        metadata.MaplawMaximumSection1[fittingChannelIndex] = 0;
                        metadata.MaplawMaximumSection4[fittingChannelIndex] = 100;

                        metadata.MaplawMaximumSection3[fittingChannelIndex] = inputAnchor1X;
                        metadata.MaplawOutputIncrementSection4[fittingChannelIndex] = 100 - outputAnchor1Y;

                        metadata.MaplawMaximumSection2[fittingChannelIndex] = inputAnchor2X;
                        metadata.MaplawOutputIncrementSection2[fittingChannelIndex] = outputAnchor2Y;
                    }

                    break;
                default:
                    throw new NotSupportedException($"Maplaw type '{map.Maplaw.Type}' not supported for fitting.");
            }

            if (compressionRatioCompensationGain.HasValue)
            {
                // Converts the dB gain to a linear factor times 100. For example, 6 dB gives
                // 10^0.3 ≈ 1.995, which becomes 200. When no gain is given, `PreAmplification`
                // keeps its previous value.
                metadata.PreAmplification = Convert.ToUInt32(100 * Math.Pow(10, compressionRatioCompensationGain.Value * 0.05));
            }

            // Set metadata values for various CU parameters
            switch (map.Volume.Mode)
            {
                case VolumeMode.TotalPulseWidth:
                    metadata.VolumeOperationMode = MapVolumeOperationMode.TotalPulseWidth;
                    break;
                case VolumeMode.PulseAmplitude:
                    metadata.VolumeOperationMode = MapVolumeOperationMode.PulseAmplitude;
                    break;
            }

            // Volume bounds are rounded to unsigned integers, so a negative bound below -0.5
            // throws `OverflowException`.
            metadata.VolumeDefault = Convert.ToUInt32(map.Volume.Default);
            metadata.VolumeMinimum = Convert.ToUInt32(map.Volume.Minimum);
            metadata.VolumeMaximum = Convert.ToUInt32(map.Volume.Maximum);
        }

        /// <summary>
        /// Only the two parallel strategies carry CIC coefficients. For any other strategy, `Alpha`
        /// and `Beta` keep their previous values.
        /// </summary>
        private static void SetCicMetadataByFittingMap(CicMetadata metadata, FittingMap map)
        {
            switch (map.Strategy)
            {
                case Fs2ParallelStrategy fs2ParallelStrategy:
                    metadata.Alpha = fs2ParallelStrategy.CicAlpha;
                    metadata.Beta = fs2ParallelStrategy.CicBeta;
                    return;
                case HdcisParallelStrategy hdcisParallelStrategy:
                    metadata.Alpha = hdcisParallelStrategy.CicAlpha;
                    metadata.Beta = hdcisParallelStrategy.CicBeta;
                    return;
            }
        }

        /// <summary>
        /// First clears all 12 slots, so electrode channels with no fitting channel end up Off with
        /// zero frequencies and amplitudes. Then writes each fitting channel into its electrode
        /// slot, and finally sets the operation mode and sampling weights.
        /// </summary>
        private static void SetChannelSpecificMetadataByFittingMap(FilterBankMetadata fbMetadata, MaplawMetadata mapMetadata, ChannelProcessingMetadata cpMetadata, FittingMap map)
        {
            // Reset all channel-specific metadata values
            for (int i = 0; i < 12; i++)
            {
                cpMetadata.ChannelOperationMode[i] = CpChannelOperationMode.Off;
                fbMetadata.MinimumFrequency[i] = 0;
                fbMetadata.MaximumFrequency[i] = 0;
                mapMetadata.PulsePhaseDuration_us[i] = 0;
                mapMetadata.AmplitudeMcl_cu[i] = 0;
                mapMetadata.AmplitudeThr_cu[i] = 0;
            }

            // Set metadata values for all fitting channels
            foreach (var fittingChannel in map.FittingChannels)
            {
                // Slots are chosen by electrode index, not by list position. If two fitting
                // channels share an index, the later one overwrites the earlier.
                var channelIndex = fittingChannel.ElectrodeChannelIndex;
                fbMetadata.MinimumFrequency[channelIndex] = Convert.ToUInt32(fittingChannel.FrequencyBand.LowerFrequency);
                fbMetadata.MaximumFrequency[channelIndex] = Convert.ToUInt32(fittingChannel.FrequencyBand.UpperFrequency);
                // Scales by one million, so a phase duration of 30e-6 becomes 30 µs. MCL and THR
                // use the same factor.
                mapMetadata.PulsePhaseDuration_us[channelIndex] = fittingChannel.Stimulation.PhaseDuration * 1000000.0;
                mapMetadata.AmplitudeMcl_cu[channelIndex] = fittingChannel.Stimulation.Mcl * 1000000.0;
                mapMetadata.AmplitudeThr_cu[channelIndex] = fittingChannel.Stimulation.Thr * 1000000.0;
            }

            // Set metadata values for active channels
            foreach (var fittingChannel in map.FittingChannels)
            {
                // This second pass needs the full stimulation results. The sampling sequence is
                // cleared for each fitting channel, so non-fine-structure channels keep all-zero
                // weights.
                byte channelIndex = fittingChannel.ElectrodeChannelIndex;

                // Reset ChannelSpecificSamplingSequence
                for (int i = 0; i < cpMetadata.ChannelSpecificSamplingSequence[channelIndex].Length; i++)
                {
                    cpMetadata.ChannelSpecificSamplingSequence[channelIndex][i] = 0;
                }

                if (fittingChannel.IsFineStructure)
                {
                    cpMetadata.ChannelOperationMode[channelIndex] = CpChannelOperationMode.EsFineStructure;
                    SetFineStructureWeightsForActiveChannel(cpMetadata, channelIndex, map.Strategy.StimulationCalculationResults.Value.BurstAmplitudes);
                    continue;
                }

                cpMetadata.ChannelOperationMode[channelIndex] = CpChannelOperationMode.Es;
            }
        }

        /// <summary>
        /// Copies the burst amplitudes for electrode channel `i` into that channel's
        /// sampling-sequence slots. `burstAmplitudes` must have an entry at index `i`.
        /// </summary>
        private static void SetFineStructureWeightsForActiveChannel(ChannelProcessingMetadata metadata, byte i, IReadOnlyList<IReadOnlyList<double>> burstAmplitudes)
        {
            var totalSamplingIntervalCount = metadata.ChannelSpecificSamplingSequence[i].Length;

            for (int j = 0; j < totalSamplingIntervalCount; j++)
            {
                // The last slot is always 0, and slots beyond the available amplitudes are 0. For
                // example, with 4 slots and 10 amplitudes, slots 0 to 2 get amplitudes 0 to 2 and
                // slot 3 gets 0.
                metadata.ChannelSpecificSamplingSequence[i][j] = j < totalSamplingIntervalCount - 1 && j < burstAmplitudes[i].Count
                    ? burstAmplitudes[i][j]
                    : 0;
            }
        }

        /// <summary>
        /// Writes pulse shape, polarity, gap, mode, pulse-group sequences, protocol, implant type
        /// and ID. A throw on an unsupported protocol or implant type happens after the earlier
        /// fields are already written, leaving the metadata partly filled.
        /// </summary>
        private static void SetStimulationMetadataByFittingMap(StimulationMetadata metadata, FittingMap map, ImplantDescription implantDescription)
        {
            var strategy = map.Strategy;

            // Set pulse shape, pulse polarity and the time in between and all the pulses that belong to a current pulse group.
            switch (strategy.PulseShape)
            {
                case PulseShape.Biphasic:
                    metadata.PulseShape = StmPulseShape.Biphasic;
                    break;
                case PulseShape.Triphasic:
                    metadata.PulseShape = StmPulseShape.Triphasic;
                    break;
            }

            switch (strategy.PulsePolarity)
            {
                case PulsePolarity.CathodicFirst:
                    metadata.PulsePolarity = StmSignumFirstPhase.Anodic;
                    break;
                case PulsePolarity.AnodicFirst:
                    metadata.PulsePolarity = StmSignumFirstPhase.Cathodic;
                    break;
            }

            // Set inter phase gap
            var comparer = new FloatComparer(1e-7);
            // Gaps are in seconds, compared with a 1e-7 margin. The four accepted values are at
            // least 7.9e-6 apart, so at most one can match.
            if (comparer.Equal(strategy.InterPhaseGap, 2.1e-6))
            {
                metadata.InterPhaseGap = StmInterPhaseGap.IpgVal00;
            }
            else if (comparer.Equal(strategy.InterPhaseGap, 10.0e-6))
            {
                metadata.InterPhaseGap = StmInterPhaseGap.IpgVal01;
            }
            else if (comparer.Equal(strategy.InterPhaseGap, 20.0e-6))
            {
                metadata.InterPhaseGap = StmInterPhaseGap.IpgVal02;
            }
            else if (comparer.Equal(strategy.InterPhaseGap, 30.0e-6))
            {
                metadata.InterPhaseGap = StmInterPhaseGap.IpgVal03;
            }
            else
            {
                // Any gap that matches none of the four values is stored with the same code as 2.1
                // µs.
                metadata.InterPhaseGap = StmInterPhaseGap.IpgVal00;
            }

            switch (strategy.StimulationMode)
            {
                case StimulationMode.ContinuousInterleavedSampling:
                    metadata.ImplantOperationMode = StmImplantOperationMode.ContinuousInterleavedSampling;
                    break;
                case StimulationMode.ConditionalInterleavedSampling:
                    metadata.ImplantOperationMode = StmImplantOperationMode.ConditionalInterleavedSampling;
                    break;
            }

            // Set ASP2 ChannelProcessing data
            var stimulationCalculationResults = strategy.StimulationCalculationResults.Value;
            // Durations come in seconds and are stored in microseconds. For example, a static
            // duration of 0.0012 s becomes 1200 µs.
            var pulseGroupCount = stimulationCalculationResults.PulseGroups.Count;
            metadata.StaticDuration_us = stimulationCalculationResults.StaticDuration * 1e6;
            // All three sequence arrays are reallocated to the pulse-group count, so earlier group
            // data is fully replaced. Zero groups give empty arrays.
            metadata.SequenceRamGroups = new uint[pulseGroupCount][];
            metadata.SequenceRamGroupsCount = new uint[pulseGroupCount];
            metadata.SequenceRamGroupsTime_us = new double[pulseGroupCount];
            for (int pulseGroupIndex = 0; pulseGroupIndex < pulseGroupCount; pulseGroupIndex++)
            {
                var pulseGroup = stimulationCalculationResults.PulseGroups[pulseGroupIndex];
                var channelCount = pulseGroup.Channels.Count;
                metadata.SequenceRamGroups[pulseGroupIndex] = new uint[channelCount];
                for (int channelIndex = 0; channelIndex < channelCount; channelIndex++)
                {
                    metadata.SequenceRamGroups[pulseGroupIndex][channelIndex] = pulseGroup.Channels[channelIndex];
                }

                // The played-channel count is stored separately from the channel list, so it can
                // differ from `channelCount`.
                metadata.SequenceRamGroupsCount[pulseGroupIndex] = pulseGroup.NumberOfPlayedChannels;
                metadata.SequenceRamGroupsTime_us[pulseGroupIndex] = pulseGroup.Duration * 1e6;
            }

            // Only the three listed protocols are accepted; any other protocol throws.
            switch (implantDescription.DataProtocolType)
            {
                case DataProtocolType.S04:
                    metadata.DatawordProtocol = StmDatawordProtocol.S04;
                    break;
                case DataProtocolType.S08:
                    metadata.DatawordProtocol = StmDatawordProtocol.S08;
                    break;
                case DataProtocolType.S12:
                    metadata.DatawordProtocol = StmDatawordProtocol.S12;
                    break;
                default:
                    throw new ArgumentException($"Data protocol type '{implantDescription.DataProtocolType}' not supported for fitting.");
            }

            switch (implantDescription.Type)
            {
                case ImplantType.Pi3:
                    metadata.ImplantType = StmImplantType.Pi3;
                    break;
                case ImplantType.Pi4:
                    metadata.ImplantType = StmImplantType.Pi4;
                    break;
                case ImplantType.Xl3:
                    metadata.ImplantType = StmImplantType.Xl3;
                    break;
                case ImplantType.PipXtra:
                    metadata.ImplantType = StmImplantType.PipXtra;
                    break;
                case ImplantType.Pi3Eas01:
                    metadata.ImplantType = StmImplantType.Pi3Eas01;
                    break;
                case ImplantType.Pi4Eas01:
                    metadata.ImplantType = StmImplantType.Pi4Eas01;
                    break;
                // Simulator implants are accepted but leave `ImplantType` unchanged.
                case ImplantType.SimulatorIcsNoBodyFat:
                case ImplantType.SimulatorIcsWithBodyFat:
                    break;
                default:
                    throw new ArgumentException($"Implant type '{implantDescription.Type}' not supported for fitting.");
            }

            var implantId = new ImplantIdentification(implantDescription.Type, implantDescription.ProductSerialNumber);
            // The ID is written only when the identification yields a value. Otherwise `ImplantId`
            // keeps its previous value.
            if (implantId.Id.HasValue)
            {
                metadata.ImplantId = (uint)implantId.Id.Value;
            }
            metadata.UseDesiredPulseDistance = true;
        }

        /// <summary>
        /// Switches acoustic stimulation on and copies each acoustic channel's compressor and
        /// output limits by position.
        /// </summary>
        private static void SetMetadataByEasFittingMap(DspSettingMetadata dspSetting, EasFittingMap easMap)
        {
            var amsMetadata = dspSetting.AcousticMechanicalStimulation;
            amsMetadata.AcousticStimulationOperationMode = true;

            // Index `i` addresses both `Compressor` and `MaximumAllowedOutpow_dBSPL`, so both must
            // have at least as many entries as there are acoustic channels. Slots beyond that
            // count are not touched.
            for (int i = 0; i < easMap.AcousticChannels.Count; i++)
            {
                var acousticChannel = easMap.AcousticChannels[i];
                amsMetadata.Compressor[i].AttackTime_ms = acousticChannel.AttackTimeMilliseconds;
                amsMetadata.Compressor[i].ReleaseTime_ms = acousticChannel.ReleaseTimeMilliseconds;
                amsMetadata.Compressor[i].ExpansionThreshold_dBSPL = acousticChannel.ExpansionThreshold;
                amsMetadata.Compressor[i].ExpansionRatio = acousticChannel.ExpansionRatio;
                amsMetadata.Compressor[i].CompressionThreshold_dBSPL = acousticChannel.CompressionThreshold;
                amsMetadata.Compressor[i].CompressionRatio = acousticChannel.CompressionRatio;
                amsMetadata.Compressor[i].MaximumGain_dB = acousticChannel.Gain;
                amsMetadata.MaximumAllowedOutpow_dBSPL[i] = acousticChannel.MaximumOutput;
            }

            // The start volume is set to the minimum, not to a separate default.
            amsMetadata.VolStart_Ams = easMap.MinimumVolume;
            amsMetadata.VolMin_Ams = easMap.MinimumVolume;
            amsMetadata.VolMax_Ams = easMap.MaximumVolume;
        }

        /// <summary>
        /// Writes beep and LED settings into the program's maplaw block, after the fitting-map step
        /// has filled that block.
        /// </summary>
        private static void SetMetadataByIndicatorsConfiguration(MaplawMetadata maplawMd, IndicatorsConfiguration indConf)
        {
            // Beep Generator Configuration
            maplawMd.BeepConfirmation = indConf.IsConfirmationAlertEnabled;
            maplawMd.BeepWarning = indConf.IsWarningAlertEnabled;
            // The alert loudness is shifted down by one, so a level of 3 is stored as 2.
            maplawMd.BeepVolume = (uint)(indConf.LoudnessLevelAlert - 1);

            // LED Configuration
            maplawMd.LedSignalBatteryEmpty = indConf.IsBatteryEmptyBlinkLedEnabled;
            // A missing status-LED setting is treated as off.
            maplawMd.LedSignalProcessorOn = indConf.IsStatusLedEnabled ?? false;
            maplawMd.LedSignalConfirmation = indConf.IsWarningConfirmationLedEnabled;
            maplawMd.LedSignalWarning = indConf.IsWarningConfirmationLedEnabled;
            // Program-change signalling is always on, whatever the configuration says.
            maplawMd.LedSignalProgramChange = true;
        }
    }
}
