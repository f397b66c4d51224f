using System;
using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;

using Dradedor.Core.Hardware.Common;
using Dradedor.Core.Hardware.Processors.DescriptiveData;
using Dradedor.Core.Utility;

namespace Dradedor.Core.Hardware.Processors.Opus4.DescriptiveData
{
   /// <summary>
   /// Descriptive data of one fitting, stored as a root block whose primitive values are tagged by
   /// the numeric keys in Keys and whose channel and EAS filter entries are stored as child blocks.
   /// The public constructor and the serializable-data constructor must agree on every key, and
   /// CreateSerializableDataBag must write each key with the type the reader expects.
   /// </summary>
   public class FittingDescriptiveData : BlockRootDescriptiveData
   {
      #region Nested Types
      /// <summary>
      /// Numeric tags under which each value is written to and read from the binary data. A number,
      /// once stored, identifies that value in existing data, so renumbering or reusing one makes
      /// older stored fittings read into the wrong fields; new values take new numbers.
      /// </summary>
      private static class Keys
      {
         /// <summary>
         ///   Serializable name for <see cref="Identity" />.
         /// </summary>
         public const ushort Identity = 0;

         /// <summary>
         ///   Serializable name for <see cref="Name" />.
         /// </summary>
         public const ushort Name = 1;

         /// <summary>
         ///   Serializable name for <see cref="ProcessorSerialNumber" />.
         /// </summary>
         public const ushort ProcessorSerialNumber = 2;

         /// <summary>
         ///   Serializable name for <see cref="ProcessorType" />.
         /// </summary>
         public const ushort ProcessorType = 3;

         /// <summary>
         ///   Serializable name for <see cref="ProcessorCoilType" />.
         /// </summary>
         public const ushort ProcessorCoilType = 4;

         /// <summary>
         ///   Serializable name for <see cref="CompressionRatio" />.
         /// </summary>
         public const ushort CompressionRatio = 5;

         /// <summary>
         ///   Serializable name for <see cref="InitialMclSourceType" />.
         /// </summary>
         public const ushort InitialMclSourceType = 6;

         /// <summary>
         ///   Serializable name for <see cref="FrequencyBandDistribution" />.
         /// </summary>
         public const ushort FrequencyBandDistribution = 7;

         /// <summary>
         ///   Serializable name for <see cref="MinimumOfLowerFrequencies" />.
         /// </summary>
         public const ushort MinimumOfLowerFrequencies = 8;

         /// <summary>
         ///   Serializable name for <see cref="MaximumOfUpperFrequencies" />.
         /// </summary>
         public const ushort MaximumOfUpperFrequencies = 9;

         /// <summary>
         ///   Serializable name for <see cref="HighLoadVoltage" />.
         /// </summary>
         public const ushort HighLoadVoltage = 10;

         /// <summary>
         ///   Serializable name for <see cref="ZeroLoadVoltage" />.
         /// </summary>
         public const ushort ZeroLoadVoltage = 11;

         /// <summary>
         ///   Serializable name for <see cref="TelemetryMeasurementTimestamp" />.
         /// </summary>
         public const ushort TelemetryMeasurementTimestamp = 12;

         /// <summary>
         ///   Serializable name for <see cref="TelemetryProcessorType" />.
         /// </summary>
         public const ushort TelemetryProcessorType = 13;

         /// <summary>
         ///   Serializable name for <see cref="TelemetryCoilType" />.
         /// </summary>
         public const ushort TelemetryCoilType = 14;

         /// <summary>
         ///   Serializable name for <see cref="DefaultVolume" />.
         /// </summary>
         public const ushort DefaultVolume = 15;

         /// <summary>
         ///   Serializable name for <see cref="MinimumVolume" />.
         /// </summary>
         public const ushort MinimumVolume = 16;

         /// <summary>
         ///   Serializable name for <see cref="MaximumVolume" />.
         /// </summary>
         public const ushort MaximumVolume = 17;

         /// <summary>
         ///   Serializable name for <see cref="FixedThr" />.
         /// </summary>
         public const ushort FixedThr = 18;

         /// <summary>
         ///   Serializable name for <see cref="FixedThrValue" />.
         /// </summary>
         public const ushort FixedThrValue = 19;

         /// <summary>
         ///   Serializable name for <see cref="MaplawType" />.
         /// </summary>
         public const ushort MaplawType = 20;

         /// <summary>
         ///   Serializable name for <see cref="MaplawCompression" />.
         /// </summary>
         public const ushort MaplawCompression = 21;

         /// <summary>
         ///   Serializable name for <see cref="maplawAnchorPointsX" />.
         /// </summary>
         public const ushort MaplawAnchorPointsX = 22;

         /// <summary>
         ///   Serializable name for <see cref="maplawAnchorPointsY" />.
         /// </summary>
         public const ushort MaplawAnchorPointsY = 23;

         /// <summary>
         ///   Serializable name for <see cref="AudiogramIdentity" />.
         /// </summary>
         public const ushort AudiogramIdentity = 24;

         /// <summary>
         ///   Serializable name for <see cref="ProcessorLowBatteryLed" />.
         /// </summary>
         public const ushort ProcessorLowBatteryLed = 25;

         /// <summary>
         ///   Serializable name for <see cref="ProcessorStatusLed" />.
         /// </summary>
         public const ushort ProcessorStatusLed = 26;

         /// <summary>
         ///   Serializable name for <see cref="ProcessorWarningConfirmationLed" />.
         /// </summary>
         public const ushort ProcessorWarningConfirmationLed = 27;

         /// <summary>
         ///   Serializable name for <see cref="ProcessorWarningAlert" />.
         /// </summary>
         public const ushort ProcessorWarningAlert = 28;

         /// <summary>
         ///   Serializable name for <see cref="ProcessorConfirmationAlert" />.
         /// </summary>
         public const ushort ProcessorConfirmationAlert = 29;
         
         /// <summary>
         ///   Serializable name for <see cref="ProcessorAlertLoudness" />.
         /// </summary>
         public const ushort ProcessorAlertLoudness = 30;
         
         /// <summary>
         ///   Serializable name for <see cref="EasCutoffFrequency" />.
         /// </summary>
         public const ushort EasCutoffFrequency = 31;
         
         /// <summary>
         ///   Serializable name for <see cref="EasMinimumLowerVolume" />.
         /// </summary>
         public const ushort EasMinimumLowerVolume = 32;

         /// <summary>
         ///   Serializable name for <see cref="EasMaximumUpperVolume" />.
         /// </summary>
         public const ushort EasMaximumUpperVolume = 33;

         /// <summary>
         ///   Serializable name for <see cref="EasGainFactor" />.
         /// </summary>
         public const ushort EasGainFactor = 34;

         /// <summary>
         ///   Serializable name for <see cref="EasMinimumVolume" />.
         /// </summary>
         public const ushort EasMinimumVolume = 35;

         /// <summary>
         ///   Serializable name for <see cref="EasMaximumVolume" />.
         /// </summary>
         public const ushort EasMaximumVolume = 36;
         
         /// <summary>
         ///   Serializable name for <see cref="StrategyType" />.
         /// </summary>
         public const ushort StrategyType = 37;

         /// <summary>
         ///   Serializable name for <see cref="UseMaxStimulationRate" />.
         /// </summary>
         public const ushort UseMaxStimulationRate = 38;

         /// <summary>
         ///   Serializable name for <see cref="StimulationRate" />.
         /// </summary>
         public const ushort StimulationRate = 39;

         /// <summary>
         ///   Serializable name for <see cref="UseMaxCsssLimit" />.
         /// </summary>
         public const ushort UseMaxCsssLimit = 40;

         /// <summary>
         ///   Serializable name for <see cref="CsssFrequencyLimit" />.
         /// </summary>
         public const ushort CsssFrequencyLimit = 41;

         /// <summary>
         ///   Serializable name for <see cref="AutoAdjustComplianceLevel" />.
         /// </summary>
         public const ushort AutoAdjustComplianceLevel = 42;

         /// <summary>
         ///   Serializable name for <see cref="ComplianceLevelFactor" />.
         /// </summary>
         public const ushort ComplianceLevelFactor = 43;

         /// <summary>
         ///   Serializable name for <see cref="CicParameterAlpha" />.
         /// </summary>
         public const ushort CicParameterAlpha = 44;

         /// <summary>
         ///   Serializable name for <see cref="CicParameterBeta" />.
         /// </summary>
         public const ushort CicParameterBeta = 45;
         
         /// <summary>
         ///   Serializable name for <see cref="VolumeMode" />.
         /// </summary>
         public const ushort VolumeMode = 46;

         /// <summary>
         ///   Serializable name for <see cref="PulseShape" />.
         /// </summary>
         public const ushort PulseShape = 47;

         /// <summary>
         ///   Serializable name for <see cref="PulsePolarity" />.
         /// </summary>
         public const ushort PulsePolarity = 48;

         /// <summary>
         ///   Serializable name for <see cref="InterPhaseGap" />.
         /// </summary>
         public const ushort InterPhaseGap = 49;

         /// <summary>
         ///   Serializable name for <see cref="Activated" />.
         /// </summary>
         public const ushort Activated = 50;

         /// <summary>
         ///   Serializable name for <see cref="EasCutoffFrequencySynchronization" />.
         /// </summary>
         public const ushort EasCutoffFrequencySynchronization = 51;
      }

      #endregion

      #region Public Interface

      #region New Public Data Members

      /// <summary>
      ///   Fitting identity for assigning an audiometry to patient.
      /// </summary>
      public readonly Guid Identity;

      /// <summary>
      ///   Name of the fitting configuration.
      /// </summary>
      public readonly string Name;

      /// <summary>
      ///   Serial number of the processor that this fitting belongs to.
      /// </summary>
      public readonly string ProcessorSerialNumber;

      /// <summary>
      ///   Type of the processor.
      /// </summary>
      /// <remarks>
      ///   This type identifies the processor to which the fitting is intended to use. This is
      ///   configured in HP protocol and processor does not check otherwise than for being valid
      ///   value.
      /// </remarks>
      public readonly ProcessorType ProcessorType;

      /// <summary>
      ///   Coil type of the processor.
      /// </summary>
      /// <remarks>
      ///   This type identifies the processor to which the fitting is intended to use. This is
      ///   configured in HP protocol and processor does not check otherwise than for being valid
      ///   value.
      /// </remarks>
      public readonly CoilType ProcessorCoilType;

      /// <summary>
      ///   Smallest DRC area minimum level that the fitting is intended to.
      /// </summary>
      /// <remarks>
      ///   The setting value is the automatic gain control (AGC) area verification level at which
      ///   AGC is used (BaBinary DRC setting value).
      /// </remarks>
      public readonly AgcSetting CompressionRatio;


      /// <summary>
      ///   Initial MCL HP program channel threshold level source type (AT/4FA MCL/NRT-FA/Manual).
      /// </summary>
      /// <remarks>
      ///   Used by HP Program for determining source (AT/4FA MCL/NRT-FA/Manual) of the channel MCL
      ///   (NOT CONFIGURABLE)
      /// </remarks>
      public readonly InitialMclSourceType InitialMclSourceType;

      /// <summary>
      ///   Frequency band distribution value to be used by this fitting.
      /// </summary>
      public readonly FrequencyBandDistribution FrequencyBandDistribution;

      /// <summary>
      ///   Minimum value for lower frequency of channels in this fitting.
      /// </summary>
      /// <remarks>
      ///   For cochlear OPUS 2 this value is 300Hz and for OPUS4 this value is 100Hz.<br />
      ///   Note that <see cref="FittingValidation" /> may enforce stricter values.
      /// </remarks>
      public readonly float MinimumOfLowerFrequencies;

      /// <summary>
      ///   Maximum value for upper frequency of channels in this fitting.
      /// </summary>
      /// <remarks>
      ///   For cochlear OPUS 2 this value is frequency of the electrode stimulation
      ///   (before EAS mapping) and for OPUS4 an elevated high frequency corresponding to +20dB
      ///   threshold.<br />
      ///   Note that <see cref="FittingValidation" /> may enforce stricter values.
      /// </remarks>
      public readonly float MaximumOfUpperFrequencies;

      /// <summary>
      ///   Measurement of low coil voltage for configured coil type in telemetry measurement.
      /// </summary>
      /// <remarks>
      ///   This is the voltage measured to coil being active (without stimulation) in 4 ohm load.
      /// </remarks>
      public readonly float HighLoadVoltage;

      /// <summary>
      ///   Measurement of high coil voltage for configured coil type in telemetry measurement.
      /// </summary>
      /// <remarks>
      ///   This is the voltage measured to passive coil (not actively stimulating) in 4 ohm load.
      /// </remarks>
      public readonly float ZeroLoadVoltage;

      /// <summary>
      ///   Timestamp of the telemetry measurement for configured coil type.
      /// </summary>
      public readonly DateTime TelemetryMeasurementTimestamp;

      /// <summary>
      ///   Processor type used in the telemetry measurement.
      /// </summary>
      public readonly ProcessorType TelemetryProcessorType;

      /// <summary>
      ///   Coil type used in the telemetry measurement
      /// </summary>
      public readonly CoilType TelemetryCoilType;

      /// <summary>
      ///   Default loudness.
      /// </summary>
      public readonly byte DefaultVolume;

      /// <summary>
      ///   Minimum volume. The allowed range for the setting 0...60
      /// </summary>
      public readonly byte MinimumVolume;

      /// <summary>
      ///   Maximum volume. The allowed range for the setting min...100
      /// </summary>
      public readonly byte MaximumVolume;

      /// <summary>
      ///   Set fixed THR when the value is true. In this case the user cannot select AT/4FA/NRT-FA
      ///   mode.
      /// </summary>
      public readonly bool FixedThr;

      /// <summary>
      ///   The range allowed for the fixed value is 30...70 for the Hi-Res strategy and 30...60 for
      ///   the Fine Hearing strategy.
      /// </summary>
      public readonly float FixedThrValue;

      /// <summary>
      ///   The input-output function in use.
      ///   The allowed values are LOG (-1), LIN (0) or segment-based custom (other than 0 or -1).
      /// </summary>
      public readonly MaplawType MaplawType;

      /// <summary>
      ///   Input-output functions compression when <see cref="MaplawType" /> is set to logarithmic.
      /// </summary>
      public readonly double MaplawCompression;

      /// <summary>
      ///   Input-output functions X coordinates when <see cref="MaplawType" /> is set to custom.
      /// </summary>
      [NotNull] private readonly double[] maplawAnchorPointsX;

      
      /// <summary>
      ///   Input-output functions Y coordinates when <see cref="MaplawType" /> is set to custom.
      /// </summary>
      [NotNull] private readonly double[] maplawAnchorPointsY;

      /// <summary>
      ///   Audiogram identifier where this fitting is associated to.
      /// </summary>
      /// <remarks>
      ///   This is set when fitting task is created from a corresponding audiogram.
      /// </remarks>
      public readonly Guid AudiogramIdentity;

      /// <summary>
      ///   Flag defining if low battery LED on the HearingProcessor is visible or not.
      /// </summary>
      /// <remarks>This flag is used only with HSP.</remarks>
      public readonly bool ProcessorLowBatteryLed;

      /// <summary>
      ///   Flag defining if status LED on processor is always on, so that it gives visual feedback
      ///   to the user about availability of the device.
      /// </summary>
      public readonly bool ProcessorStatusLed;

      /// <summary>
      ///   Flag defining if processor should show different colors depending on if a message is
      ///   confirmation of successful operation or some warning that requires attention.
      /// </summary>
      public readonly bool ProcessorWarningConfirmationLed;

      /// <summary>
      ///   Flag defining if processor should emit audio alerts on each change reported.
      /// </summary>
      public readonly bool ProcessorWarningAlert;

      /// <summary>
      ///   Flag defining if audio alerts should differentiate between warnings and confirmations of
      ///   successful operations.
      /// </summary>
      public readonly bool ProcessorConfirmationAlert;

      /// <summary>
      ///   Loudness of the audio alert in 1/100dB.
      /// </summary>
      public readonly byte ProcessorAlertLoudness;
      
      /// <summary>
      ///   Lower cutoff frequency of EAS.
      /// </summary>
      public readonly short EasCutoffFrequency;

      /// <summary>
      ///   Minimum lower volume of EAS.
      /// </summary>
      public readonly byte EasMinimumLowerVolume;
      
      /// <summary>
      ///   Maximum upper of EAS.
      /// </summary>
      public readonly byte EasMaximumUpperVolume;

      /// <summary>
      ///   Gain factor of EAS.
      /// </summary>
      public readonly float EasGainFactor;

      /// <summary>
      ///   Minimum of EAS lower volume.
      /// </summary>
      public readonly sbyte EasMinimumVolume;

      /// <summary>
      ///   Maximum of EAS upper volume.
      /// </summary>
      public readonly sbyte EasMaximumVolume;


      /// <summary>
      ///   Selected strategy to be used in programming.
      /// </summary>
      /// <remarks>
      ///   There cannot be stricter validation done here without implant configuration.
      ///   Each processor may have different configuration of strategies available and strategy
      ///   changes must be separately verified with implant configuration.
      ///   Also see <see cref="IStrategyUtility.IsStrategyCompatibleWithImplant" /> for some light
      ///   weight validation.
      /// </remarks>
      public readonly StrategyType StrategyType;

      /// <summary>
      ///   Min-max flag to configure the maximum stimulation rate.
      /// </summary>
      /// <remarks>
      ///   When this is set true regardless of the StimRate value, the maximum stimulation rate
      ///   permitted
      ///   for the number of channels actually programmed will be programmed into the
      ///   configuration.
      ///   The maximum stimulation rate depends on the number of output channels and the number of channels
      ///   that need a zero amplitude pulse to maintain constant pulsing as all channels are
      ///   stimulated equally often.
      /// </remarks>
      public readonly bool UseMaxStimulationRate;

      /// <summary>
      ///   The stimulation rate value for all channels when <see cref="UseMaxStimulationRate" /> is
      ///   set false. It is used if rate value is valid for the number of channels.
      ///   Valid rates are between 300 and 3500 Hz.
      /// </summary>
      public readonly int StimulationRate;

      /// <summary>
      ///   Min-max flag to configure the maximum CSSS limit.
      /// </summary>
      /// <remarks>
      ///   When this is set true regardless of the csss limit value, the maximum csss limit
      ///   permitted for the number of channels actually programmed will be programmed into the
      ///   configuration. The maximum CSSS limit depends on the number of output channels and the
      ///   number of channels that need a zero amplitude pulse to maintain constant pulsing as all
      ///   channels are stimulated equally often.
      /// </remarks>
      public readonly bool UseMaxCsssLimit;

      /// <summary>
      ///   The CSSS frequency limit value for the sequence when <see cref="UseMaxCsssLimit" /> is
      ///   set false.
      ///   It is used if rate value is valid for the number of channels.
      ///   Valid values are between 100 and 4800 Hz.
      /// </summary>
      /// <remarks>
      ///   This value is available only in HDCIS enabled processors and they are: OPUS4.
      /// </remarks>
      public readonly int CsssFrequencyLimit;

      /// <summary>
      ///   Flag defining if compliance level should be adjusted automatically based on cochlear
      ///   implant telemetry data.
      /// </summary>
      public readonly bool AutoAdjustComplianceLevel;

      /// <summary>
      ///   Percentage of actual voltage used as maximum voltage value.
      /// </summary>
      public readonly float ComplianceLevelFactor;

      /// <summary>
      ///   The α scale factor used in the calculation of stimulation amplitudes for CCI.
      /// </summary>
      public readonly float CicParameterAlpha;

      /// <summary>
      ///   The β scale factor used in the calculation of stimulation amplitudes for CCI.
      /// </summary>
      public readonly float CicParameterBeta;

      /// <summary>
      ///   Volume mode.
      /// </summary>
      public readonly VolumeMode VolumeMode;

      /// <summary>
      ///   Stimulation pulse shape.
      /// </summary>
      public readonly PulseShape PulseShape;

      /// <summary>
      ///   Stimulation polarity.
      /// </summary>
      public readonly PulsePolarity PulsePolarity;

      /// <summary>
      ///   Defines the duration of the interphase gap in microseconds.
      /// </summary>
      public readonly ushort InterPhaseGap;

      /// <summary>
      ///   Defines whether this fitting has been set as the active fitting for the processor
      ///   (not counting recently connected programmer).
      /// </summary>
      public readonly bool Activated;

      /// <summary>
      ///   Flag defining if EAS cutoff frequency should match low frequency of last non-EAS channel.
      /// </summary>
      public readonly bool EasCutoffFrequencySynchronization;
      #endregion

      #region Public Methods

      /// <summary>
      ///   Constructs new fitting descriptive data object.
      /// </summary>
      /// <remarks>
      ///   The data provided here shall not break the structure where other versions with structures
      ///   in which property is positioned elsewhere do not read ok. The format relies on order of
      ///   appearance so that if format changes are required then a new data structure is defined
      ///   with only new additions, even if just one additional value is added at end.
      ///   The version field is intended for new structure recognition.
      /// </remarks>
      /// <seealso cref="DescriptiveData(String,String,DateTime,DateTime,String,String,String)" />
      public FittingDescriptiveData(string softwareProduct, string softwareVersion, DateTime creationTimestamp,
         DateTime modificationTimestamp, string hardwareProduct, string hardwareVersion, string hardwareSerialNumber,
         Guid identity, string name, string processorSerialNumber, ProcessorType processorType,
         CoilType processorCoilType, AgcSetting compressionRatio,
         InitialMclSourceType initialMclSourceType, FrequencyBandDistribution frequencyBandDistribution,
         float minimumOfLowerFrequencies,
         float maximumOfUpperFrequencies, float highLoadVoltage, float zeroLoadVoltage,
         DateTime telemetryMeasurementTimestamp, ProcessorType telemetryProcessorType, CoilType telemetryCoilType,
         byte defaultVolume, byte minimumVolume, byte maximumVolume, bool fixedThr,
         float fixedThrValue, MaplawType maplawType, double maplawCompression,
         IEnumerable<double> maplawAnchorPointsX, IEnumerable<double> maplawAnchorPointsY, Guid audiogramIdentity,
         bool processorLowBatteryLed, bool processorStatusLed, bool processorWarningConfirmationLed,
         bool processorWarningAlert, bool processorConfirmationAlert, byte processorAlertLoudness,
         short easCutoffFrequency, byte easMinimumLowerVolume, byte easMaximumUpperVolume, float easGainFactor,
         sbyte easMinimumVolume, sbyte easMaximumVolume, StrategyType strategyType,
         bool useMaxStimulationRate, int stimulationRate, bool useMaxCsssLimit, int csssFrequencyLimit,
         bool autoAdjustComplianceLevel,
         float complianceLevelFactor, float cicParameterAlpha, float cicParameterBeta,
         VolumeMode volumeMode, PulseShape pulseShape, PulsePolarity pulsePolarity,
         ushort interPhaseGap, bool activated, bool easCutoffFrequencySynchronization,
         IReadOnlyList<FittingChannelDescriptiveData> fittingChannels,
         IReadOnlyList<EasFilterBankDescriptiveData> easFilters)
         // ReSharper disable once ExplicitCallerInfoArgument
         : base(DescriptiveDataType.Fitting, DescriptiveDataVersion.V1, softwareProduct, softwareVersion,
            creationTimestamp, modificationTimestamp, hardwareProduct, hardwareVersion, hardwareSerialNumber)
      {
         // Scalar values are stored as given, with no range checks; limits mentioned in the member
         // comments are not enforced here.
         Identity = identity;
         Name = name;
         ProcessorSerialNumber = processorSerialNumber;
         ProcessorType = processorType;
         ProcessorCoilType = processorCoilType;
         CompressionRatio = compressionRatio;
         InitialMclSourceType = initialMclSourceType;
         FrequencyBandDistribution = frequencyBandDistribution;
         MinimumOfLowerFrequencies = minimumOfLowerFrequencies;
         MaximumOfUpperFrequencies = maximumOfUpperFrequencies;
         HighLoadVoltage = highLoadVoltage;
         ZeroLoadVoltage = zeroLoadVoltage;
         TelemetryMeasurementTimestamp = telemetryMeasurementTimestamp;
         TelemetryProcessorType = telemetryProcessorType;
         TelemetryCoilType = telemetryCoilType;
         DefaultVolume = defaultVolume;
         MinimumVolume = minimumVolume;
         MaximumVolume = maximumVolume;
         FixedThr = fixedThr;
         FixedThrValue = fixedThrValue;
         MaplawType = maplawType;
         MaplawCompression = maplawCompression;
         // The anchor sequences are copied into arrays so that later changes to the caller's
         // collection do not reach this object. A null sequence stays null despite the NotNull
         // annotation, so readers of MaplawAnchorPointsX and MaplawAnchorPointsY must allow for
         // null.
         this.maplawAnchorPointsX = maplawAnchorPointsX != null ? maplawAnchorPointsX.ToArray() : null;
         this.maplawAnchorPointsY = maplawAnchorPointsY != null ? maplawAnchorPointsY.ToArray() : null;
         AudiogramIdentity = audiogramIdentity;
         ProcessorLowBatteryLed = processorLowBatteryLed;
         ProcessorStatusLed = processorStatusLed;
         ProcessorWarningConfirmationLed = processorWarningConfirmationLed;
         ProcessorWarningAlert = processorWarningAlert;
         ProcessorConfirmationAlert = processorConfirmationAlert;
         ProcessorAlertLoudness = processorAlertLoudness;
         EasCutoffFrequency = easCutoffFrequency;
         EasMinimumLowerVolume = easMinimumLowerVolume;
         EasMaximumUpperVolume = easMaximumUpperVolume;
         EasGainFactor = easGainFactor;
         EasMinimumVolume = easMinimumVolume;
         EasMaximumVolume = easMaximumVolume;
         StrategyType = strategyType;
         UseMaxStimulationRate = useMaxStimulationRate;
         StimulationRate = stimulationRate;
         UseMaxCsssLimit = useMaxCsssLimit;
         CsssFrequencyLimit = csssFrequencyLimit;
         AutoAdjustComplianceLevel = autoAdjustComplianceLevel;
         ComplianceLevelFactor = complianceLevelFactor;
         CicParameterAlpha = cicParameterAlpha;
         CicParameterBeta = cicParameterBeta;
         VolumeMode = volumeMode;
         PulseShape = pulseShape;
         PulsePolarity = pulsePolarity;
         InterPhaseGap = interPhaseGap;
         Activated = activated;
         EasCutoffFrequencySynchronization = easCutoffFrequencySynchronization;

         // When the channel list is null, the field keeps its default of null rather than an empty
         // array, and FittingChannels then returns null.
         if (fittingChannels != null)
         {
            // The array has the caller's length and positions. A null entry stays null at its
            // index, and every other entry is copied through the FittingChannelDescriptiveData
            // copy constructor, so the caller keeps no reference into this object.
            this.fittingChannels = new FittingChannelDescriptiveData[fittingChannels.Count];
            for (int i = 0; i < fittingChannels.Count; i++)
            {
               FittingChannelDescriptiveData channelDefinition = fittingChannels[i];
               if (channelDefinition != null)
                  this.fittingChannels[i] = new FittingChannelDescriptiveData(channelDefinition);
            }
         }

         // The EAS filters follow the same rule as the channels. A null list leaves the field
         // null, and null entries keep their slot while the rest are copied.
         if (easFilters != null)
         {
            // Example: a list of three filters whose middle entry is null gives an array of length
            // 3 with index 1 null.
            this.easFilters = new EasFilterBankDescriptiveData[easFilters.Count];
            for (int i = 0; i < easFilters.Count; i++)
            {
               EasFilterBankDescriptiveData easFilter = easFilters[i];
               if (easFilter != null)
                  this.easFilters[i] = new EasFilterBankDescriptiveData(easFilter);
            }
         }
      }

      /// <summary>
      ///   Input-output functions X coordinates when <see cref="MaplawType" /> is set to custom.
      /// </summary>
      public IReadOnlyList<double> MaplawAnchorPointsX
      {
         // Returns the stored array itself, which may be null when the constructor received a null
         // sequence.
         get
         {
            return maplawAnchorPointsX;
         }
      }

      /// <summary>
      ///   Input-output functions Y coordinates when <see cref="MaplawType" /> is set to custom.
      /// </summary>
      public IReadOnlyList<double> MaplawAnchorPointsY
      {
         get
         {
            return maplawAnchorPointsY;
         }
      }
      
      #endregion

      #endregion

      #region Internal Interface for (De)Serialization

      /// <summary>
      ///   Constructs fitting descriptive data initialized from serializable binary data block.
      /// </summary>
      /// <seealso cref="DescriptiveData(SerializableDataBag, DescriptiveDataType)" />
      internal FittingDescriptiveData(SerializableDataBag source)
         : base(source, DescriptiveDataType.Fitting)
      {
         // Only version 1 of the layout is read; any other version fails below instead of being
         // read with the wrong key meanings.
         if (source.Version == 1)
         {
            // Each CopyPrimitive call writes through ref into a readonly field, which is allowed
            // here because this runs in the constructor. A field whose key is absent from the bag
            // is left as it is, which after the base constructor is the field's default.
            source.CopyPrimitive(Keys.Identity, ref Identity);
            source.CopyPrimitive(Keys.Name, ref Name);
            source.CopyPrimitive(Keys.ProcessorSerialNumber, ref ProcessorSerialNumber);
            // Enum values are stored as their underlying primitives and are converted back here;
            // CreateSerializableDataBag writes them with AddPrimitive and no explicit type.
            source.CopyPrimitiveToEnum(Keys.ProcessorType, ref ProcessorType);
            source.CopyPrimitiveToEnum(Keys.ProcessorCoilType, ref ProcessorCoilType);
            source.CopyPrimitiveToEnum(Keys.CompressionRatio, ref CompressionRatio);
            source.CopyPrimitiveToEnum(Keys.InitialMclSourceType, ref InitialMclSourceType);
            source.CopyPrimitiveToEnum(Keys.FrequencyBandDistribution, ref FrequencyBandDistribution);
            source.CopyPrimitive(Keys.MinimumOfLowerFrequencies, ref MinimumOfLowerFrequencies);
            source.CopyPrimitive(Keys.MaximumOfUpperFrequencies, ref MaximumOfUpperFrequencies);
            source.CopyPrimitive(Keys.HighLoadVoltage, ref HighLoadVoltage);
            source.CopyPrimitive(Keys.ZeroLoadVoltage, ref ZeroLoadVoltage);
            source.CopyPrimitive(Keys.TelemetryMeasurementTimestamp, ref TelemetryMeasurementTimestamp);
            source.CopyPrimitiveToEnum(Keys.TelemetryProcessorType, ref TelemetryProcessorType);
            source.CopyPrimitiveToEnum(Keys.TelemetryCoilType, ref TelemetryCoilType);
            source.CopyPrimitive(Keys.DefaultVolume, ref DefaultVolume);
            source.CopyPrimitive(Keys.MinimumVolume, ref MinimumVolume);
            source.CopyPrimitive(Keys.MaximumVolume, ref MaximumVolume);
            source.CopyPrimitive(Keys.FixedThr, ref FixedThr);
            source.CopyPrimitive(Keys.FixedThrValue, ref FixedThrValue);
            source.CopyPrimitiveToEnum(Keys.MaplawType, ref MaplawType);
            source.CopyPrimitive(Keys.MaplawCompression, ref MaplawCompression);
            // The anchor arrays are replaced with whatever array the bag holds for the key, so
            // their length comes from the stored data and not from MaplawType.
            source.CopyPrimitive(Keys.MaplawAnchorPointsX, ref maplawAnchorPointsX);
            source.CopyPrimitive(Keys.MaplawAnchorPointsY, ref maplawAnchorPointsY);
            source.CopyPrimitive(Keys.AudiogramIdentity, ref AudiogramIdentity);
            source.CopyPrimitive(Keys.ProcessorLowBatteryLed, ref ProcessorLowBatteryLed);
            source.CopyPrimitive(Keys.ProcessorStatusLed, ref ProcessorStatusLed);
            source.CopyPrimitive(Keys.ProcessorWarningConfirmationLed, ref ProcessorWarningConfirmationLed);
            source.CopyPrimitive(Keys.ProcessorWarningAlert, ref ProcessorWarningAlert);
            source.CopyPrimitive(Keys.ProcessorConfirmationAlert, ref ProcessorConfirmationAlert);
            source.CopyPrimitive(Keys.ProcessorAlertLoudness, ref ProcessorAlertLoudness);
            source.CopyPrimitive(Keys.EasCutoffFrequency, ref EasCutoffFrequency);
            source.CopyPrimitive(Keys.EasMinimumLowerVolume, ref EasMinimumLowerVolume);
            source.CopyPrimitive(Keys.EasMaximumUpperVolume, ref EasMaximumUpperVolume);
            source.CopyPrimitive(Keys.EasGainFactor, ref EasGainFactor);
            source.CopyPrimitive(Keys.EasMinimumVolume, ref EasMinimumVolume);
            source.CopyPrimitive(Keys.EasMaximumVolume, ref EasMaximumVolume);
            source.CopyPrimitiveToEnum(Keys.StrategyType, ref StrategyType);
            source.CopyPrimitive(Keys.UseMaxStimulationRate, ref UseMaxStimulationRate);
            source.CopyPrimitive(Keys.StimulationRate, ref StimulationRate);
            source.CopyPrimitive(Keys.UseMaxCsssLimit, ref UseMaxCsssLimit);
            source.CopyPrimitive(Keys.CsssFrequencyLimit, ref CsssFrequencyLimit);
            source.CopyPrimitive(Keys.AutoAdjustComplianceLevel, ref AutoAdjustComplianceLevel);
            source.CopyPrimitive(Keys.ComplianceLevelFactor, ref ComplianceLevelFactor);
            source.CopyPrimitive(Keys.CicParameterAlpha, ref CicParameterAlpha);
            source.CopyPrimitive(Keys.CicParameterBeta, ref CicParameterBeta);
            source.CopyPrimitiveToEnum(Keys.VolumeMode, ref VolumeMode);
            source.CopyPrimitiveToEnum(Keys.PulseShape, ref PulseShape);
            source.CopyPrimitiveToEnum(Keys.PulsePolarity, ref PulsePolarity);
            source.CopyPrimitive(Keys.InterPhaseGap, ref InterPhaseGap);
            source.CopyPrimitive(Keys.Activated, ref Activated);
            source.CopyPrimitive(Keys.EasCutoffFrequencySynchronization, ref EasCutoffFrequencySynchronization);

            // Children are collected in the order they were stored; CreateSerializableDataBag
            // writes all channels before all EAS filters, and each list keeps its relative order.
            var fittingChannels = new List<FittingChannelDescriptiveData>();
            var easFilters = new List<EasFilterBankDescriptiveData>();
            foreach (SerializableDataBag childData in source.Children)
            {
               // The child's TypeId is reinterpreted as a DescriptiveDataType, so its numbering
               // must match the ids the child classes write.
               var type = (DescriptiveDataType) childData.TypeId;
               switch (type)
               {
                  case DescriptiveDataType.FittingChannel:
                     fittingChannels.Add(new FittingChannelDescriptiveData(childData));
                     break;
                  case DescriptiveDataType.EasFilterBank:
                     easFilters.Add(new EasFilterBankDescriptiveData(childData));
                     break;
                  // Any child type other than a channel or an EAS filter rejects the whole block
                  // instead of skipping that child.
                  default:
                     throw new ArgumentException("Unexpected child object in FittingDescriptiveData.");
               }
            }
            // After reading from storage, both collections are non-null arrays, empty when no
            // children of that type exist, and contain no null entries. This differs from the
            // public constructor, which can leave them null.
            this.fittingChannels = fittingChannels.ToArray();
            this.easFilters = easFilters.ToArray();
         }
         else
         {
            // Unknown versions throw. This constructor has no fallback, so callers must handle the
            // exception for data written by a newer layout.
            throw new NotSupportedException("Descriptive data version not supported.");
         }
      }

      /// <summary>
      /// Writes the base descriptive fields first, then every keyed value, then the child blocks.
      /// The keys and types written here must match what the serializable-data constructor reads
      /// back.
      /// </summary>
      internal override SerializableDataBag CreateSerializableDataBag()
      {
         SerializableDataBag target = base.CreateSerializableDataBag();

         target.AddPrimitive(Keys.Identity, Identity);
         // The extra argument 100 applies to Name only; the serial number and other strings are
         // added without it.
         target.AddPrimitive(Keys.Name, Name, 100);
         target.AddPrimitive(Keys.ProcessorSerialNumber, ProcessorSerialNumber);
         target.AddPrimitive(Keys.ProcessorType, ProcessorType);
         target.AddPrimitive(Keys.ProcessorCoilType, ProcessorCoilType);
         target.AddPrimitive(Keys.CompressionRatio, CompressionRatio);
         target.AddPrimitive(Keys.InitialMclSourceType, InitialMclSourceType);
         target.AddPrimitive(Keys.FrequencyBandDistribution, FrequencyBandDistribution);
         target.AddPrimitive(Keys.MinimumOfLowerFrequencies, MinimumOfLowerFrequencies);
         target.AddPrimitive(Keys.MaximumOfUpperFrequencies, MaximumOfUpperFrequencies);
         target.AddPrimitive(Keys.HighLoadVoltage, HighLoadVoltage);
         target.AddPrimitive(Keys.ZeroLoadVoltage, ZeroLoadVoltage);
         // Only the telemetry timestamp is added with the extra true argument.
         target.AddPrimitive(Keys.TelemetryMeasurementTimestamp, TelemetryMeasurementTimestamp, true);
         target.AddPrimitive(Keys.TelemetryProcessorType, TelemetryProcessorType);
         target.AddPrimitive(Keys.TelemetryCoilType, TelemetryCoilType);
         target.AddPrimitive(Keys.DefaultVolume, DefaultVolume);
         target.AddPrimitive(Keys.MinimumVolume, MinimumVolume);
         target.AddPrimitive(Keys.MaximumVolume, MaximumVolume);
         target.AddPrimitive(Keys.FixedThr, FixedThr);
         target.AddPrimitive(Keys.FixedThrValue, FixedThrValue);
         target.AddPrimitive(Keys.MaplawType, MaplawType);
         // The maplaw compression, stimulation rate and CSSS limit are given an explicit TypeCode,
         // and the anchor arrays an explicit element type, so the stored type does not depend on
         // overload choice. The reader expects double, int and double[] for these.
         target.AddPrimitive(Keys.MaplawCompression, MaplawCompression, TypeCode.Double);
         target.AddPrimitive(Keys.MaplawAnchorPointsX, maplawAnchorPointsX, typeof(double));
         target.AddPrimitive(Keys.MaplawAnchorPointsY, maplawAnchorPointsY, typeof(double));
         target.AddPrimitive(Keys.AudiogramIdentity, AudiogramIdentity);
         target.AddPrimitive(Keys.ProcessorLowBatteryLed, ProcessorLowBatteryLed);
         target.AddPrimitive(Keys.ProcessorStatusLed, ProcessorStatusLed);
         target.AddPrimitive(Keys.ProcessorWarningConfirmationLed, ProcessorWarningConfirmationLed);
         target.AddPrimitive(Keys.ProcessorWarningAlert, ProcessorWarningAlert);
         target.AddPrimitive(Keys.ProcessorConfirmationAlert, ProcessorConfirmationAlert);
         target.AddPrimitive(Keys.ProcessorAlertLoudness, ProcessorAlertLoudness);
         target.AddPrimitive(Keys.EasCutoffFrequency, EasCutoffFrequency);
         target.AddPrimitive(Keys.EasMinimumLowerVolume, EasMinimumLowerVolume);
         target.AddPrimitive(Keys.EasMaximumUpperVolume, EasMaximumUpperVolume);
         target.AddPrimitive(Keys.EasGainFactor, EasGainFactor);
         target.AddPrimitive(Keys.EasMinimumVolume, EasMinimumVolume);
         target.AddPrimitive(Keys.EasMaximumVolume, EasMaximumVolume);
         target.AddPrimitive(Keys.StrategyType, StrategyType);
         target.AddPrimitive(Keys.UseMaxStimulationRate, UseMaxStimulationRate);
         target.AddPrimitive(Keys.StimulationRate, StimulationRate, TypeCode.Int32);
         target.AddPrimitive(Keys.UseMaxCsssLimit, UseMaxCsssLimit);
         target.AddPrimitive(Keys.CsssFrequencyLimit, CsssFrequencyLimit, TypeCode.Int32);
         target.AddPrimitive(Keys.AutoAdjustComplianceLevel, AutoAdjustComplianceLevel);
         target.AddPrimitive(Keys.ComplianceLevelFactor, ComplianceLevelFactor);
         target.AddPrimitive(Keys.CicParameterAlpha, CicParameterAlpha);
         target.AddPrimitive(Keys.CicParameterBeta, CicParameterBeta);
         target.AddPrimitive(Keys.VolumeMode, VolumeMode);
         target.AddPrimitive(Keys.PulseShape, PulseShape);
         target.AddPrimitive(Keys.PulsePolarity, PulsePolarity);
         target.AddPrimitive(Keys.InterPhaseGap, InterPhaseGap);
         target.AddPrimitive(Keys.Activated, Activated);
         target.AddPrimitive(Keys.EasCutoffFrequencySynchronization, EasCutoffFrequencySynchronization);

         // Null collections or null entries write no child. A reader therefore gets fewer channels
         // than the array length held, and later entries move to lower positions.
         if (fittingChannels != null)
         {
            foreach (FittingChannelDescriptiveData channel in fittingChannels)
            {
               if (channel != null)
                  target.Children.Add(channel.CreateSerializableDataBag());
            }
         }

         if (easFilters != null)
         {
            foreach (EasFilterBankDescriptiveData filter in easFilters)
            {
               if (filter != null)
                  target.Children.Add(filter.CreateSerializableDataBag());
            }
         }

         return target;
      }

      /// <summary>
      /// Returns the stored array itself, which is null when the public constructor received null
      /// and otherwise may contain null entries.
      /// </summary>
      public IReadOnlyList<FittingChannelDescriptiveData> FittingChannels
      {
         get
         {
            return fittingChannels;
         }
      }

      public IReadOnlyList<EasFilterBankDescriptiveData> EasFilters
      {
         get
         {
            return easFilters;
         }
      }

      /// <summary>
      ///   Channel definition descriptive data child objects.
      /// </summary>
      [NotNull]
      // ReSharper disable once InconsistentNaming
      private readonly FittingChannelDescriptiveData[] fittingChannels;

      /// <summary>
      ///   EAS filter bank definition descriptive data child objects.
      /// </summary>
      [NotNull]
      // ReSharper disable once InconsistentNaming
      private readonly EasFilterBankDescriptiveData[] easFilters;
      #endregion
   }
}
