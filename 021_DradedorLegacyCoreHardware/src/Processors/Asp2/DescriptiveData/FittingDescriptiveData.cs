/*
 * Holds every setting of one fitting as a versioned DataItem and moves those settings to and from
 * a SerializableDataBag. The value constructor wraps the caller's values. It stamps most of them
 * V1 and the compression ratio V2, and it gives the nullable or optional inputs a version chosen
 * by DetermineVersion. The bag constructor reads the same numbered Keys back, turns a V1 byte
 * compression ratio into a double, and rebuilds fitting channels and EAS filter banks from the
 * bag's children. CreateSerializableDataBag writes the items under those Keys after the base
 * metadata, then appends one child per non-null channel and per non-null filter bank. The
 * properties only unwrap the stored values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Hardware.Processors.DescriptiveData;

namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData
{
	/// <summary>
	/// Describes all hardware and firmware related settings for a fitting.
	/// </summary>
	public class FittingDescriptiveData
		: BlockRootDescriptiveData
	{
		#region Fields

		/// <summary>
		/// Each field pairs a value with the DescriptiveDataVersion it belongs to;
		/// CreateSerializableDataBag hands the whole item to the bag, so the version travels with
		/// the value.
		/// </summary>
		private readonly DataItem<Guid> identityDataItem;
		private readonly DataItem<string> nameDataItem;
		private readonly DataItem<ProcessorType> processorTypeDataItem;
		/// <summary>
		/// Filled through GetEnumItem when read and AddEnumItem when written, like every other
		/// enum-typed item here.
		/// </summary>
		private readonly DataItem<CoilType> processorCoilTypeDataItem;
		/// <summary>
		/// Always a double in memory, even when the source bag held the V1 byte form, because the
		/// bag constructor converts it on read.
		/// </summary>
		private readonly DataItem<double> compressionRatioDataItem;
		/// <summary>
		/// Nullable: null means the setting was not given, and the bag constructor reads it as an
		/// optional item.
		/// </summary>
		private readonly DataItem<InitialMclSourceType?> initialMclSourceTypeDataItem;
		private readonly DataItem<FrequencyBandDistributionType> frequencyBandDistributionTypeDataItem;
		private readonly DataItem<float> minimumOfLowerFrequenciesDataItem;
		private readonly DataItem<float> maximumOfUpperFrequenciesDataItem;
		/// <summary>
		/// The two voltages and the three telemetry items below are nullable, so a fitting can lack
		/// telemetry; the bag constructor reads all five as optional.
		/// </summary>
		private readonly DataItem<float?> highLoadVoltageDataItem;
		private readonly DataItem<float?> zeroLoadVoltageDataItem;
		private readonly DataItem<DateTime?> telemetryMeasurementTimestampDataItem;
		private readonly DataItem<ProcessorType?> telemetryProcessorTypeDataItem;
		private readonly DataItem<CoilType?> telemetryCoilTypeDataItem;
		/// <summary>
		/// The three volume fields are bytes, so each holds 0 to 255.
		/// </summary>
		private readonly DataItem<byte> defaultVolumeDataItem;
		private readonly DataItem<byte> minimumVolumeDataItem;
		private readonly DataItem<byte> maximumVolumeDataItem;
		private readonly DataItem<MaplawType> maplawTypeDataItem;
		private readonly DataItem<double?> logarithmicMaplawCompressionDataItem;
		/// <summary>
		/// The X and Y anchor lists live in separate items; nothing in this class checks that both
		/// have the same length.
		/// </summary>
		private readonly DataItem<IReadOnlyList<double>> sShapedMaplawAnchorPointsXDataItem;
		private readonly DataItem<IReadOnlyList<double>> sShapedMaplawAnchorPointsYDataItem;
		private readonly DataItem<Guid> audiogramIdentityDataItem;
		private readonly DataItem<bool> processorLowBatteryLedDataItem;
		private readonly DataItem<bool> processorWarningConfirmationLedDataItem;
		private readonly DataItem<bool> processorWarningAlertDataItem;
		private readonly DataItem<bool> processorConfirmationAlertDataItem;
		private readonly DataItem<byte> processorAlertLoudnessDataItem;
		private readonly DataItem<short> easCutoffFrequencyDataItem;
		private readonly DataItem<byte> easMinimumLowerVolumeDataItem;
		private readonly DataItem<byte> easMaximumUpperVolumeDataItem;
		private readonly DataItem<float> easGainFactorDataItem;
		/// <summary>
		/// The two calculated EAS volumes are signed bytes (-128 to 127), unlike the unsigned EAS
		/// lower and upper volumes above them.
		/// </summary>
		private readonly DataItem<sbyte> easMinimumVolumeDataItem;
		private readonly DataItem<sbyte> easMaximumVolumeDataItem;
		private readonly DataItem<StrategyType> strategyTypeDataItem;
		private readonly DataItem<bool> useMaxStimulationRateDataItem;
		/// <summary>
		/// Stored and written even when useMaxStimulationRate is true; the same holds for the CSSS
		/// limit pair below.
		/// </summary>
		private readonly DataItem<int> stimulationRateDataItem;
		private readonly DataItem<bool> useMaxCsssLimitDataItem;
		private readonly DataItem<int> csssFrequencyLimitDataItem;
		private readonly DataItem<bool> autoAdjustComplianceLevelDataItem;
		private readonly DataItem<float> complianceLevelFactorDataItem;
		private readonly DataItem<float> cicParameterAlphaDataItem;
		private readonly DataItem<float> cicParameterBetaDataItem;
		private readonly DataItem<VolumeMode> volumeModeDataItem;
		private readonly DataItem<PulseShape> pulseShapeDataItem;
		private readonly DataItem<PulsePolarity> pulsePolarityDataItem;
		private readonly DataItem<ushort> interPhaseGapDataItem;
		private readonly DataItem<bool> easCutoffFrequencySynchronizationDataItem;

		/// <summary>
		/// Entries built by the bag constructor are never null, but the value constructor keeps a
		/// null slot for each null input entry.
		/// </summary>
		public readonly IReadOnlyList<FittingChannelDescriptiveData> FittingChannels;
		public readonly IReadOnlyList<EasFilterBankDescriptiveData> EasFilters;

		/// <summary>
		/// The initializer matters only for the bag constructor, which assigns this field
		/// conditionally; when no fixed THR value is found it stays null with version V2. The value
		/// constructor always overwrites it.
		/// </summary>
		private readonly DataItem<float?> fixedThrValueDataItem =
			new DataItem<float?>(null, DescriptiveDataVersion.V2);
		private readonly DataItem<bool?> processorStatusLedDataItem =
			new DataItem<bool?>(null, DescriptiveDataVersion.V2);

		#endregion

		#region Constructors

		/// <summary>
		/// Default public constructor, used by non-hardware applications (like, e.g., the audiogram design).
		/// </summary>
		/// <param name="softwareProduct">The actual software product writing the data.</param>
		/// <param name="softwareVersion">The actual software version.</param>
		/// <param name="creationTimestamp">The time at which this object is created.</param>
		/// <param name="modificationTimestamp">The time at which this object is modified.</param>
		/// <param name="hardwareProduct">The hardware product name.</param>
		/// <param name="hardwareVersion">The hardware product version.</param>
		/// <param name="hardwareSerialNumber">The hardware product serial number.</param>
		/// <param name="identity">The identity.</param>
		/// <param name="name">The name.</param>
		/// <param name="processorType">The type of processor to use.</param>
		/// <param name="processorCoilType">The type of coil the processor uses.</param>
		/// <param name="compressionRatio">The compression ratio.</param>
		/// <param name="initialMclSourceType">The source to use for the initial mcl.</param>
		/// <param name="frequencyBandDistributionType">The frequency band distribution type.</param>
		/// <param name="minimumOfLowerFrequencies">The minimum of lower frequencies.</param>
		/// <param name="maximumOfUpperFrequencies">The maximum of upper frequencies.</param>
		/// <param name="highLoadVoltage">The voltage to apply to resistors under high load.</param>
		/// <param name="zeroLoadVoltage">The voltage to apply to resistors under zero load.</param>
		/// <param name="telemetryMeasurementTimestamp">The time at which the
		/// telemetry measurements indentifying the quality of the attachment
		/// between the marconi and the FGI Impedance were made.</param>
		/// <param name="telemetryProcessorType">The type of processor used for the telemetry measurements.</param>
		/// <param name="telemetryCoilType">The type of coil used for the telemetry measurements.</param>
		/// <param name="defaultVolume">The default volume.</param>
		/// <param name="minimumVolume">The minimum volume.</param>
		/// <param name="maximumVolume">The maximum volume.</param>
		/// <param name="fixedThrValue">The fixed thr value.</param>
		/// <param name="maplawType">The maplaw type.</param>
		/// <param name="logarithmicMaplawCompression">The compression used in the logarithmic maplaw function.</param>
		/// <param name="sShapedMaplawAnchorPointsX">The X coordinates of the s-shaped maplaw function.</param>
		/// <param name="sShapedMaplawAnchorPointsY">The Y coordinates of the s-shaped maplaw function.</param>
		/// <param name="audiogramIdentity">The audiogram identity.</param>
		/// <param name="processorLowBatteryLed">Whether the low battery led is enabled.</param>
		/// <param name="processorStatusLed">Whether the processor status led is enabled.</param>
		/// <param name="processorWarningConfirmationLed">Whether the warning and confirmation leds are enabled.</param>
		/// <param name="processorWarningAlert">Whether the low battery alert sound is enabled.</param>
		/// <param name="processorConfirmationAlert">Whether the warning and confirmation
		/// alert sound is enabled.</param>
		/// <param name="processorAlertLoudness">The loudness of the low battery alert sound.</param>
		/// <param name="easCutoffFrequency">The cutoff frequency of the eas filters.</param>
		/// <param name="easMinimumLowerVolume">The minimum volume used for audiometry.</param>
		/// <param name="easMaximumUpperVolume">The maximum volume used for audiometry.</param>
		/// <param name="easGainFactor">The gain factor to apply to the interpolated audiogram.</param>
		/// <param name="easMinimumVolume">The calculated minimum volume.</param>
		/// <param name="easMaximumVolume">The calculated maximum volume.</param>
		/// <param name="strategyType">The strategy type.</param>
		/// <param name="useMaxStimulationRate">If false, a custom stimulation rate should be used.</param>
		/// <param name="stimulationRate">The custom stimulation rate for high resolution.</param>
		/// <param name="useMaxCsssLimit">If false, a custom csss frequency limit should be used.</param>
		/// <param name="csssFrequencyLimit">The custom csss frequency limit.</param>
		/// <param name="autoAdjustComplianceLevel">If enabled, automatic compliance level calculation should be performed.</param>
		/// <param name="complianceLevelFactor">The factor to apply to the compliance level upon automatic calculation.</param>
		/// <param name="cicParameterAlpha">The alpha parameter for cic filters.</param>
		/// <param name="cicParameterBeta">The beta parameter for cic filters.</param>
		/// <param name="volumeMode">The volume mode.</param>
		/// <param name="pulseShape">The stimulation pulse shape.</param>
		/// <param name="pulsePolarity">The stimulation pulse polarity.</param>
		/// <param name="interPhaseGap">The interphase gap value, in clock cycles.</param>
		/// <param name="easCutoffFrequencySynchronization">Whether synchronization of the eas cutoff frequency is enabled.</param>
		/// <param name="fittingChannels">The fitting channels.</param>
		/// <param name="easFilters">The eas filters.</param>
		public FittingDescriptiveData(
			string softwareProduct,
			string softwareVersion,
			DateTime creationTimestamp,
			DateTime modificationTimestamp,
			string hardwareProduct,
			string hardwareVersion,
			string hardwareSerialNumber,
			Guid identity,
			string name,
			ProcessorType processorType,
			CoilType processorCoilType,
			double compressionRatio,
			InitialMclSourceType? initialMclSourceType,
			FrequencyBandDistributionType frequencyBandDistributionType,
			float minimumOfLowerFrequencies,
			float maximumOfUpperFrequencies,
			float? highLoadVoltage,
			float? zeroLoadVoltage,
			DateTime? telemetryMeasurementTimestamp,
			ProcessorType? telemetryProcessorType,
			CoilType? telemetryCoilType,
			byte defaultVolume,
			byte minimumVolume,
			byte maximumVolume,
			float? fixedThrValue,
			MaplawType maplawType,
			double? logarithmicMaplawCompression,
			IReadOnlyCollection<double> sShapedMaplawAnchorPointsX,
			IReadOnlyCollection<double> sShapedMaplawAnchorPointsY,
			Guid audiogramIdentity,
			bool processorLowBatteryLed,
			bool? processorStatusLed,
			bool processorWarningConfirmationLed,
			bool processorWarningAlert,
			bool processorConfirmationAlert,
			byte processorAlertLoudness,
			short easCutoffFrequency,
			byte easMinimumLowerVolume,
			byte easMaximumUpperVolume,
			float easGainFactor,
			sbyte easMinimumVolume,
			sbyte easMaximumVolume,
			StrategyType strategyType,
			bool useMaxStimulationRate,
			int stimulationRate,
			bool useMaxCsssLimit,
			int csssFrequencyLimit,
			bool autoAdjustComplianceLevel,
			float complianceLevelFactor,
			float cicParameterAlpha,
			float cicParameterBeta,
			VolumeMode volumeMode,
			PulseShape pulseShape,
			PulsePolarity pulsePolarity,
			ushort interPhaseGap,
			bool easCutoffFrequencySynchronization,
			IReadOnlyList<FittingChannelDescriptiveData> fittingChannels,
			IReadOnlyList<EasFilterBankDescriptiveData> easFilters)
			: base(
				DescriptiveDataType.Fitting,
				softwareProduct,
				softwareVersion,
				creationTimestamp,
				modificationTimestamp,
				hardwareProduct,
				hardwareVersion,
				hardwareSerialNumber)
		{
			// Runs after the base constructor has stored the fitting type and the software and
			// hardware metadata; from here each argument is wrapped in a DataItem with its
			// version.
			this.identityDataItem = new DataItem<Guid>(identity, DescriptiveDataVersion.V1);
			this.nameDataItem = new DataItem<string>(name, DescriptiveDataVersion.V1);
			this.processorTypeDataItem = new DataItem<ProcessorType>(processorType, DescriptiveDataVersion.V1);
			this.processorCoilTypeDataItem = new DataItem<CoilType>(processorCoilType, DescriptiveDataVersion.V1);
			// CompRatio was introduced as an extra identifier for the tyst default fittings 28 january 2016.
			// Because of this we can be assured that anything referring to version 1 of this file format does
			// not use comp ratio _before_ this date.
			this.compressionRatioDataItem = new DataItem<double>(compressionRatio, DescriptiveDataVersion.V2);
			// The version comes from DetermineVersion applied to the value itself, unlike the
			// fixed V1 stamps on most neighbouring items.
			this.initialMclSourceTypeDataItem =
				new DataItem<InitialMclSourceType?>(initialMclSourceType, this.DetermineVersion(initialMclSourceType));
			this.frequencyBandDistributionTypeDataItem = new DataItem<FrequencyBandDistributionType>(
				frequencyBandDistributionType,
				DescriptiveDataVersion.V1);
			// Lower and upper frequency limits are stored as given, with no check here that the
			// minimum is below the maximum.
			this.minimumOfLowerFrequenciesDataItem = new DataItem<float>(
				minimumOfLowerFrequencies,
				DescriptiveDataVersion.V1);
			this.maximumOfUpperFrequenciesDataItem = new DataItem<float>(
				maximumOfUpperFrequencies,
				DescriptiveDataVersion.V1);
			// Both voltages are nullable, so each gets its version from DetermineVersion rather
			// than a fixed stamp.
			this.highLoadVoltageDataItem = new DataItem<float?>(highLoadVoltage, this.DetermineVersion(highLoadVoltage));
			this.zeroLoadVoltageDataItem = new DataItem<float?>(zeroLoadVoltage, this.DetermineVersion(zeroLoadVoltage));
			// The version for telemetryMeasurementTimestamp is set the same way as the other telemetry
			// parameters, even though telemetryMeasurementTimestamp was introduced later than the others.
			this.telemetryMeasurementTimestampDataItem =
				new DataItem<DateTime?>(
					telemetryMeasurementTimestamp,
					this.DetermineVersion(telemetryMeasurementTimestamp));
			// The telemetry processor and coil types follow the same DetermineVersion rule as the
			// timestamp above them.
			this.telemetryProcessorTypeDataItem = new DataItem<ProcessorType?>(
				telemetryProcessorType,
				this.DetermineVersion(telemetryProcessorType));
			this.telemetryCoilTypeDataItem = new DataItem<CoilType?>(
				telemetryCoilType,
				this.DetermineVersion(telemetryCoilType));
			// Default, minimum and maximum volume are kept as given; this constructor does not
			// check that the default lies between the other two.
			this.defaultVolumeDataItem = new DataItem<byte>(defaultVolume, DescriptiveDataVersion.V1);
			this.minimumVolumeDataItem = new DataItem<byte>(minimumVolume, DescriptiveDataVersion.V1);
			this.maximumVolumeDataItem = new DataItem<byte>(maximumVolume, DescriptiveDataVersion.V1);
			// Replaces the field initializer, so after this constructor the version of the fixed
			// THR value depends on DetermineVersion and not on the initializer's V2.
			this.fixedThrValueDataItem = new DataItem<float?>(fixedThrValue, this.DetermineVersion(fixedThrValue));
			/*
			 * Since the maplawType variable was introduced with no default value it must always have 
			 * been used, which means we should always write this item.
			 */
			this.maplawTypeDataItem = new DataItem<MaplawType>(maplawType, DescriptiveDataVersion.V1);
			// Null compression is allowed here; it is versioned by DetermineVersion like the other
			// nullable inputs.
			this.logarithmicMaplawCompressionDataItem = new DataItem<double?>(
				logarithmicMaplawCompression,
				this.DetermineVersion(logarithmicMaplawCompression));
			// ToArray copies the caller's collection, so later changes to it do not reach this
			// item; a null collection makes LINQ throw ArgumentNullException.
			this.sShapedMaplawAnchorPointsXDataItem = new DataItem<IReadOnlyList<double>>(
				sShapedMaplawAnchorPointsX.ToArray(),
				this.DetermineVersion(sShapedMaplawAnchorPointsX));
			this.sShapedMaplawAnchorPointsYDataItem = new DataItem<IReadOnlyList<double>>(
				sShapedMaplawAnchorPointsY.ToArray(),
				this.DetermineVersion(sShapedMaplawAnchorPointsY));
			// The audiogram identity is stored as given; nothing here compares it with the fitting
			// identity.
			this.audiogramIdentityDataItem = new DataItem<Guid>(audiogramIdentity, DescriptiveDataVersion.V1);
			this.processorLowBatteryLedDataItem = new DataItem<bool>(
				processorLowBatteryLed,
				DescriptiveDataVersion.V1);
			// Unlike the fixed THR value, this nullable item gets a fixed V1 stamp instead of a
			// version from DetermineVersion.
			this.processorStatusLedDataItem = new DataItem<bool?>(processorStatusLed, DescriptiveDataVersion.V1);
			this.processorWarningConfirmationLedDataItem = new DataItem<bool>(
				processorWarningConfirmationLed,
				DescriptiveDataVersion.V1);
			// The warning and confirmation alert flags and the alert loudness are independent
			// items with no cross-checks between them.
			this.processorWarningAlertDataItem = new DataItem<bool>(processorWarningAlert, DescriptiveDataVersion.V1);
			this.processorConfirmationAlertDataItem = new DataItem<bool>(
				processorConfirmationAlert,
				DescriptiveDataVersion.V1);
			this.processorAlertLoudnessDataItem = new DataItem<byte>(
				processorAlertLoudness,
				DescriptiveDataVersion.V1);
			// The EAS cutoff frequency is a short, so its range is -32768 to 32767.
			this.easCutoffFrequencyDataItem = new DataItem<short>(easCutoffFrequency, DescriptiveDataVersion.V1);
			this.easMinimumLowerVolumeDataItem = new DataItem<byte>(easMinimumLowerVolume, DescriptiveDataVersion.V1);
			this.easMaximumUpperVolumeDataItem = new DataItem<byte>(easMaximumUpperVolume, DescriptiveDataVersion.V1);
			// The EAS gain factor is stored unchanged.
			this.easGainFactorDataItem = new DataItem<float>(easGainFactor, DescriptiveDataVersion.V1);
			this.easMinimumVolumeDataItem = new DataItem<sbyte>(easMinimumVolume, DescriptiveDataVersion.V1);
			this.easMaximumVolumeDataItem = new DataItem<sbyte>(easMaximumVolume, DescriptiveDataVersion.V1);
			// The strategy type and the stimulation settings below are all stamped V1 and copied
			// unchanged.
			this.strategyTypeDataItem = new DataItem<StrategyType>(strategyType, DescriptiveDataVersion.V1);
			this.useMaxStimulationRateDataItem = new DataItem<bool>(
				useMaxStimulationRate,
				DescriptiveDataVersion.V1);
			this.stimulationRateDataItem = new DataItem<int>(stimulationRate, DescriptiveDataVersion.V1);
			this.useMaxCsssLimitDataItem = new DataItem<bool>(useMaxCsssLimit, DescriptiveDataVersion.V1);
			this.csssFrequencyLimitDataItem = new DataItem<int>(csssFrequencyLimit, DescriptiveDataVersion.V1);
			this.autoAdjustComplianceLevelDataItem = new DataItem<bool>(
				autoAdjustComplianceLevel,
				DescriptiveDataVersion.V1);
			// The compliance factor is stored whether or not autoAdjustComplianceLevel is set.
			this.complianceLevelFactorDataItem = new DataItem<float>(complianceLevelFactor, DescriptiveDataVersion.V1);
			this.cicParameterAlphaDataItem = new DataItem<float>(cicParameterAlpha, DescriptiveDataVersion.V1);
			this.cicParameterBetaDataItem = new DataItem<float>(cicParameterBeta, DescriptiveDataVersion.V1);
			this.volumeModeDataItem = new DataItem<VolumeMode>(volumeMode, DescriptiveDataVersion.V1);
			this.pulseShapeDataItem = new DataItem<PulseShape>(pulseShape, DescriptiveDataVersion.V1);
			this.pulsePolarityDataItem = new DataItem<PulsePolarity>(pulsePolarity, DescriptiveDataVersion.V1);
			// The interphase gap is a ushort, so it cannot be negative.
			this.interPhaseGapDataItem = new DataItem<ushort>(interPhaseGap, DescriptiveDataVersion.V1);
			this.easCutoffFrequencySynchronizationDataItem = new DataItem<bool>(
				easCutoffFrequencySynchronization,
				DescriptiveDataVersion.V1);
			// The array has the same length as the input list, so positions line up with the
			// caller's indices; a null list throws when Count is read.
			var fittingChannelDescriptiveData = new FittingChannelDescriptiveData[fittingChannels.Count];
			for (var channelIndex = 0; channelIndex < fittingChannels.Count; channelIndex++)
			{
				// A null entry leaves a null slot instead of shrinking the array. For example, an
				// input of [a, null, b] gives [copy of a, null, copy of b].
				if (fittingChannels[channelIndex] != null)
				{
					fittingChannelDescriptiveData[channelIndex] =
						new FittingChannelDescriptiveData(fittingChannels[channelIndex]);
				}
			}

			// The array is exposed as IReadOnlyList, so callers cannot resize it through this
			// reference.
			this.FittingChannels = fittingChannelDescriptiveData;
			// Built exactly like the channel array above, keeping null slots for null filter-bank
			// entries.
			var easFilterBankDescriptiveData = new EasFilterBankDescriptiveData[easFilters.Count];
			for (var channelIndex = 0; channelIndex < easFilters.Count; channelIndex++)
			{
				if (easFilters[channelIndex] != null)
				{
					easFilterBankDescriptiveData[channelIndex] =
						new EasFilterBankDescriptiveData(easFilters[channelIndex]);
				}
			}

			// Both collections are fixed once the constructor ends, because the fields are
			// readonly.
			this.EasFilters = easFilterBankDescriptiveData;
		}

		/// <summary>
		/// Constructor used to deserialize the data.
		/// </summary>
		/// <param name="source">The DescriptiveDataItems that will be used to construct this object.</param>
		public FittingDescriptiveData(SerializableDataBag source)
			: base(source, DescriptiveDataType.Fitting)
		{
			//
			// Version 1
			//
			this.identityDataItem = source.GetGuidItem(Keys.Identity);
			// GetPrimitive returns the value together with the raw version byte, and that byte is
			// cast back to DescriptiveDataVersion below.
			var (nameValue, nameVersion) = source.GetPrimitive<string>(Keys.Name);
			this.nameDataItem = new DataItem<string>(nameValue, (DescriptiveDataVersion)nameVersion);
			// GetEnumItem already returns a finished DataItem, so enum-typed keys need no separate
			// wrapping step.
			this.processorTypeDataItem = source.GetEnumItem<ProcessorType>(Keys.ProcessorType);
			this.processorCoilTypeDataItem = source.GetEnumItem<CoilType>(Keys.ProcessorCoilType);

			// Compressionratio stored as a byte in v1 must be divided by 100 and stored as a double in v2.
			var compressionRatioDataItem = source.GetPrimitive(Keys.CompressionRatio);
			// A V1 item is accepted only when it really holds a byte. A V1 item carrying a double,
			// or a V2 item carrying a byte, matches neither branch and reaches the exception
			// below.
			if (compressionRatioDataItem.Version == (byte)DescriptiveDataVersion.V1 &&
					compressionRatioDataItem.Value is byte oldCompressionRatio)
			{
				// The converted value is stamped V2, so a bag read in the V1 format is written
				// back in the V2 form.
				this.compressionRatioDataItem = new DataItem<double>(
					Asp2DescriptiveData.ConvertCompressionRatioFromV1ToV2(oldCompressionRatio),
					DescriptiveDataVersion.V2);
			}
			else if (compressionRatioDataItem.Version == (byte)DescriptiveDataVersion.V2 &&
					compressionRatioDataItem.Value is double newCompressionRatio)
			{
				// A V2 double is kept with the version it was read with.
				this.compressionRatioDataItem =
					new DataItem<double>(newCompressionRatio, (DescriptiveDataVersion)compressionRatioDataItem.Version);
			}
			else
			{
				// The exception names the actual runtime type, the key and the version, so a
				// failing bag can be traced to the item that broke it.
				throw new ArgumentException(
					string.Format(
						"Unexpected type '{0}' for key {1} in {2}, version {3}.",
						compressionRatioDataItem.Value.GetType(),
						Keys.CompressionRatio,
						nameof(FittingDescriptiveData),
						compressionRatioDataItem.Version));
			}

			// From here down to the pulse settings, each item is mandatory and is read with the
			// version stored in the bag.
			this.frequencyBandDistributionTypeDataItem = source.GetEnumItem<FrequencyBandDistributionType>(
				Keys.FrequencyBandDistributionType);
			var (minimumOfLowerFrequenciesValue, minimumOfLowerFrequenciesVersion) =
				source.GetPrimitive<float>(Keys.MinimumOfLowerFrequencies);
			this.minimumOfLowerFrequenciesDataItem =
				new DataItem<float>(minimumOfLowerFrequenciesValue, (DescriptiveDataVersion)minimumOfLowerFrequenciesVersion);
			var (maximumOfUpperFrequenciesValue, maximumOfUpperFrequenciesVersion) =
				source.GetPrimitive<float>(Keys.MaximumOfUpperFrequencies);
			this.maximumOfUpperFrequenciesDataItem =
				new DataItem<float>(maximumOfUpperFrequenciesValue, (DescriptiveDataVersion)maximumOfUpperFrequenciesVersion);

			// The volumes are read as bytes, which matches the byte type used when they are
			// written.
			var (defaultVolumeValue, defaultVolumeVersion) = source.GetPrimitive<byte>(Keys.DefaultVolume);
			this.defaultVolumeDataItem = new DataItem<byte>(defaultVolumeValue, (DescriptiveDataVersion)defaultVolumeVersion);
			var (minimumVolumeValue, minimumVolumeVersion) = source.GetPrimitive<byte>(Keys.MinimumVolume);
			this.minimumVolumeDataItem = new DataItem<byte>(minimumVolumeValue, (DescriptiveDataVersion)minimumVolumeVersion);
			var (maximumVolumeValue, maximumVolumeVersion) = source.GetPrimitive<byte>(Keys.MaximumVolume);
			this.maximumVolumeDataItem = new DataItem<byte>(maximumVolumeValue, (DescriptiveDataVersion)maximumVolumeVersion);

			/*
			 * For the fixed thr data v2 style is, per convention, typed as nullable, even though
			 * it mostly has a default value. This is to make it easier to not include it in the
			 * serialized message when not set (routines for serializing nullables will omit the type).
			 */
			if (source.Version == (byte)DescriptiveDataVersion.V1)
			{
				// In V1 bags a separate flag says whether the fixed THR value is in use; the
				// flag's own version is discarded with the underscore.
				var (useFixedThrValue, _) = source.GetPrimitive<bool>(Keys.FixedThr);
				if (useFixedThrValue)
				{
					// Read only when the flag is true. When it is false, the field keeps its
					// initializer, so FixedThrValue reports null.
					var (fixedThrValue, fixedThrVersion) = source.GetPrimitive<float>(Keys.FixedThrValue);
					this.fixedThrValueDataItem =
						new DataItem<float?>(fixedThrValue, (DescriptiveDataVersion)fixedThrVersion);
				}
			}
			else
			{
				// Any source version other than V1 comes here, and the key is optional. A missing
				// key again leaves the initializer's null with V2.
				if (source.TryGetOptionalPrimitive(Keys.FixedThrValue, out float fixedThrValue, out byte version))
				{
					this.fixedThrValueDataItem = new DataItem<float?>(fixedThrValue, (DescriptiveDataVersion)version);
				}
			}

			// The maplaw type is read as mandatory, while the three maplaw parameters below are
			// optional.
			this.maplawTypeDataItem = source.GetEnumItem<MaplawType>(Keys.MaplawType);
			// The third argument is passed straight to GetOptionalDoubleItem; its effect is
			// decided inside that helper.
			this.logarithmicMaplawCompressionDataItem =
				GetOptionalDoubleItem(source, Keys.LogarithmicMaplawCompression, 0d);
			// The X and Y anchor points are read separately, so a bag can supply one without the
			// other.
			this.sShapedMaplawAnchorPointsXDataItem =
				this.GetOptionalArrayItem<double>(source, Keys.SShapedMaplawAnchorPointsX);
			this.sShapedMaplawAnchorPointsYDataItem =
				this.GetOptionalArrayItem<double>(source, Keys.SShapedMaplawAnchorPointsY);
			// Like the fitting identity, the audiogram identity is read through GetGuidItem.
			this.audiogramIdentityDataItem = source.GetGuidItem(Keys.AudiogramIdentity);

			var (processorLowBatteryLedValue, processorLowBatteryLedVersion) =
				source.GetPrimitive<bool>(Keys.ProcessorLowBatteryLed);
			this.processorLowBatteryLedDataItem =
				new DataItem<bool>(processorLowBatteryLedValue, (DescriptiveDataVersion)processorLowBatteryLedVersion);
			// The status LED is read as optional in every source version, so older bags without
			// key 26 still load.
			this.processorStatusLedDataItem = GetOptionalBoolItem(source, Keys.ProcessorStatusLed);
			var (processorWarningConfirmationLedValue, processorWarningConfirmationLedVersion) =
				source.GetPrimitive<bool>(Keys.ProcessorWarningConfirmationLed);
			this.processorWarningConfirmationLedDataItem =
				new DataItem<bool>(
					processorWarningConfirmationLedValue,
					(DescriptiveDataVersion)processorWarningConfirmationLedVersion);
			var (processorWarningAlertValue, processorWarningAlertVersion) =
				source.GetPrimitive<bool>(Keys.ProcessorWarningAlert);
			this.processorWarningAlertDataItem =
				new DataItem<bool>(processorWarningAlertValue, (DescriptiveDataVersion)processorWarningAlertVersion);
			var (processorConfirmationAlertValue, processorConfirmationAlertVersion) =
				source.GetPrimitive<bool>(Keys.ProcessorConfirmationAlert);
			this.processorConfirmationAlertDataItem =
				new DataItem<bool>(
					processorConfirmationAlertValue,
					(DescriptiveDataVersion)processorConfirmationAlertVersion);
			var (processorAlertLoudnessValue, processorAlertLoudnessVersion) =
				source.GetPrimitive<byte>(Keys.ProcessorAlertLoudness);
			this.processorAlertLoudnessDataItem =
				new DataItem<byte>(processorAlertLoudnessValue, (DescriptiveDataVersion)processorAlertLoudnessVersion);

			// The read type must match the written short; the EAS volumes below use byte and sbyte
			// the same way.
			var (easCutoffFrequencyValue, easCutoffFrequencyVersion) = source.GetPrimitive<short>(Keys.EasCutoffFrequency);
			this.easCutoffFrequencyDataItem =
				new DataItem<short>(easCutoffFrequencyValue, (DescriptiveDataVersion)easCutoffFrequencyVersion);
			var (easMinimumLowerVolumeValue, easMinimumLowerVolumeVersion) =
				source.GetPrimitive<byte>(Keys.EasMinimumLowerVolume);
			this.easMinimumLowerVolumeDataItem =
				new DataItem<byte>(easMinimumLowerVolumeValue, (DescriptiveDataVersion)easMinimumLowerVolumeVersion);
			var (easMaximumUpperVolumeValue, easMaximumUpperVolumeVersion) =
				source.GetPrimitive<byte>(Keys.EasMaximumUpperVolume);
			this.easMaximumUpperVolumeDataItem =
				new DataItem<byte>(easMaximumUpperVolumeValue, (DescriptiveDataVersion)easMaximumUpperVolumeVersion);
			var (easGainFactorValue, easGainFactorVersion) = source.GetPrimitive<float>(Keys.EasGainFactor);
			this.easGainFactorDataItem = new DataItem<float>(easGainFactorValue, (DescriptiveDataVersion)easGainFactorVersion);
			var (easMinimumVolumeValue, easMinimumVolumeVersion) = source.GetPrimitive<sbyte>(Keys.EasMinimumVolume);
			this.easMinimumVolumeDataItem =
				new DataItem<sbyte>(easMinimumVolumeValue, (DescriptiveDataVersion)easMinimumVolumeVersion);
			var (easMaximumVolumeValue, easMaximumVolumeVersion) = source.GetPrimitive<sbyte>(Keys.EasMaximumVolume);
			this.easMaximumVolumeDataItem =
				new DataItem<sbyte>(easMaximumVolumeValue, (DescriptiveDataVersion)easMaximumVolumeVersion);

			// The strategy type and the stimulation parameters are all mandatory items.
			this.strategyTypeDataItem = source.GetEnumItem<StrategyType>(Keys.StrategyType);

			var (useMaxStimulationRateValue, useMaxStimulationRateVersion) =
				source.GetPrimitive<bool>(Keys.UseMaxStimulationRate);
			this.useMaxStimulationRateDataItem =
				new DataItem<bool>(useMaxStimulationRateValue, (DescriptiveDataVersion)useMaxStimulationRateVersion);
			var (stimulationRateValue, stimulationRateVersion) = source.GetPrimitive<int>(Keys.StimulationRate);
			this.stimulationRateDataItem =
				new DataItem<int>(stimulationRateValue, (DescriptiveDataVersion)stimulationRateVersion);
			var (useMaxCsssLimitValue, useMaxCsssLimitVersion) = source.GetPrimitive<bool>(Keys.UseMaxCsssLimit);
			this.useMaxCsssLimitDataItem =
				new DataItem<bool>(useMaxCsssLimitValue, (DescriptiveDataVersion)useMaxCsssLimitVersion);
			var (csssFrequencyLimitValue, csssFrequencyLimitVersion) = source.GetPrimitive<int>(Keys.CsssFrequencyLimit);
			this.csssFrequencyLimitDataItem =
				new DataItem<int>(csssFrequencyLimitValue, (DescriptiveDataVersion)csssFrequencyLimitVersion);
			var (autoAdjustComplianceLevelValue, autoAdjustComplianceLevelVersion) =
				source.GetPrimitive<bool>(Keys.AutoAdjustComplianceLevel);
			this.autoAdjustComplianceLevelDataItem =
				new DataItem<bool>(autoAdjustComplianceLevelValue, (DescriptiveDataVersion)autoAdjustComplianceLevelVersion);
			var (complianceLevelFactorValue, complianceLevelFactorVersion) =
				source.GetPrimitive<float>(Keys.ComplianceLevelFactor);
			this.complianceLevelFactorDataItem =
				new DataItem<float>(complianceLevelFactorValue, (DescriptiveDataVersion)complianceLevelFactorVersion);
			var (cicParameterAlphaValue, cicParameterAlphaVersion) = source.GetPrimitive<float>(Keys.CicParameterAlpha);
			this.cicParameterAlphaDataItem =
				new DataItem<float>(cicParameterAlphaValue, (DescriptiveDataVersion)cicParameterAlphaVersion);
			var (cicParameterBetaValue, cicParameterBetaVersion) = source.GetPrimitive<float>(Keys.CicParameterBeta);
			this.cicParameterBetaDataItem =
				new DataItem<float>(cicParameterBetaValue, (DescriptiveDataVersion)cicParameterBetaVersion);
			// The volume mode and pulse shape and polarity are enum items, read the same way as
			// the strategy type.
			this.volumeModeDataItem = source.GetEnumItem<VolumeMode>(Keys.VolumeMode);
			this.pulseShapeDataItem = source.GetEnumItem<PulseShape>(Keys.PulseShape);
			this.pulsePolarityDataItem = source.GetEnumItem<PulsePolarity>(Keys.PulsePolarity);

			// The interphase gap is read as a ushort, matching the type of the field.
			var (interPhaseGapValue, interPhaseGapVersion) = source.GetPrimitive<ushort>(Keys.InterPhaseGap);
			this.interPhaseGapDataItem = new DataItem<ushort>(interPhaseGapValue, (DescriptiveDataVersion)interPhaseGapVersion);
			var (easCutoffFrequencySynchronizationValue, easCutoffFrequencySynchronizationVersion) =
				source.GetPrimitive<bool>(Keys.EasCutoffFrequencySynchronization);
			this.easCutoffFrequencySynchronizationDataItem =
				new DataItem<bool>(
					easCutoffFrequencySynchronizationValue,
					(DescriptiveDataVersion)easCutoffFrequencySynchronizationVersion);

			//
			// Version 2
			//
			this.initialMclSourceTypeDataItem = this.GetOptionalEnumItem<InitialMclSourceType>(
				source,
				Keys.InitialMclSourceType);
			// The telemetry data is read as optional, so that old fittings
			// won't have valid telemetry data.
			// (Old clients checking only the TelemetryProcessorType will however run into problems)
			this.telemetryCoilTypeDataItem = this.GetOptionalEnumItem<CoilType>(source, Keys.TelemetryCoilType);
			// Read as optional, so this is null in bags that have no telemetry.
			this.telemetryProcessorTypeDataItem = this.GetOptionalEnumItem<ProcessorType>(
				source,
				Keys.TelemetryProcessorType);
			// Both voltages are optional; the third argument is handled inside
			// GetOptionalFloatItem.
			this.highLoadVoltageDataItem = GetOptionalFloatItem(source, Keys.HighLoadVoltage, 0f);
			this.zeroLoadVoltageDataItem = GetOptionalFloatItem(source, Keys.ZeroLoadVoltage, 0f);
			// CreationTimestamp is already set here, because the base constructor ran with the
			// same source before this body started.
			this.telemetryMeasurementTimestampDataItem = GetOptionalDateTimeItem(
				source,
				Keys.TelemetryMeasurementTimestamp,
				this.CreationTimestamp);

			// Lists are used because the number of children of each type is known only after the
			// loop.
			var fittingChannelDescriptiveDataList = new List<FittingChannelDescriptiveData>();
			var easFilterBankDescriptiveDataList = new List<EasFilterBankDescriptiveData>();
			foreach (var child in source.Children)
			{
				// Each child's TypeId decides which descriptive-data class parses it; channels and
				// filter banks may be interleaved in the bag.
				var objectType = (DescriptiveDataType)child.TypeId;
				if (objectType == DescriptiveDataType.FittingChannel)
				{
					fittingChannelDescriptiveDataList.Add(new FittingChannelDescriptiveData(child));
				}
				else if (objectType == DescriptiveDataType.EasFilterBank)
				{
					easFilterBankDescriptiveDataList.Add(new EasFilterBankDescriptiveData(child));
				}
				else
				{
					// Any other child type fails the whole constructor, so no partly built fitting
					// is returned.
					throw new ArgumentException("Unexpected child object in FittingDescriptiveData.");
				}
			}

			// The relative order of each child type is kept, so the first channel child becomes
			// FittingChannels[0].
			this.FittingChannels = fittingChannelDescriptiveDataList.ToArray();
			this.EasFilters = easFilterBankDescriptiveDataList.ToArray();
		}

		#endregion

		#region Keys

		/// <summary>
		/// Provides symbolic constants for serialized data item identifiers.
		/// </summary>
		private static class Keys
		{
			// ReSharper disable MemberHidesStaticFromOuterClass

			public const ushort Identity = 0;
			/// <summary>
			/// These numbers identify items inside the bag. The bag constructor and
			/// CreateSerializableDataBag both use them, so changing a value means earlier bags are
			/// looked up under the wrong id.
			/// </summary>
			public const ushort Name = 1;
			public const ushort ProcessorType = 3;
			public const ushort ProcessorCoilType = 4;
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
			/// Only the V1 branch of the bag constructor reads this flag, and
			/// CreateSerializableDataBag writes no item under it.
			/// </summary>
			public const ushort FixedThr = 18;
			/// <summary>
			/// Read in both format branches and written by CreateSerializableDataBag, so after a
			/// round trip the fixed THR value lives only under this key.
			/// </summary>
			public const ushort FixedThrValue = 19;
			public const ushort MaplawType = 20;
			public const ushort LogarithmicMaplawCompression = 21;
			public const ushort SShapedMaplawAnchorPointsX = 22;
			public const ushort SShapedMaplawAnchorPointsY = 23;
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
			// ReSharper restore MemberHidesStaticFromOuterClass
		}

		#endregion

		#region Properties

		public Guid Identity => this.identityDataItem.Value;

		public string Name => this.nameDataItem.Value;

		public ProcessorType ProcessorType => this.processorTypeDataItem.Value;

		public CoilType ProcessorCoilType => this.processorCoilTypeDataItem.Value;

		/// <summary>
		/// The value is always the V2 double form, because V1 bytes are converted when the bag is
		/// read.
		/// </summary>
		public double CompressionRatio => this.compressionRatioDataItem.Value;

		/// <summary>
		/// Null when the bag had no such item or the caller passed null.
		/// </summary>
		public InitialMclSourceType? InitialMclSourceType => this.initialMclSourceTypeDataItem.Value;

		public FrequencyBandDistributionType FrequencyBandDistributionType =>
			this.frequencyBandDistributionTypeDataItem.Value;

		public float MinimumOfLowerFrequencies => this.minimumOfLowerFrequenciesDataItem.Value;

		public float MaximumOfUpperFrequencies => this.maximumOfUpperFrequenciesDataItem.Value;

		public float? HighLoadVoltage => this.highLoadVoltageDataItem.Value;

		public float? ZeroLoadVoltage => this.zeroLoadVoltageDataItem.Value;

		/// <summary>
		/// After a bag round trip, an absent timestamp comes back as the creation timestamp and not
		/// as null.
		/// </summary>
		public DateTime? TelemetryMeasurementTimestamp => this.telemetryMeasurementTimestampDataItem.Value;

		public ProcessorType? TelemetryProcessorType => this.telemetryProcessorTypeDataItem.Value;

		public CoilType? TelemetryCoilType => this.telemetryCoilTypeDataItem.Value;

		public byte DefaultVolume => this.defaultVolumeDataItem.Value;

		public byte MinimumVolume => this.minimumVolumeDataItem.Value;

		public byte MaximumVolume => this.maximumVolumeDataItem.Value;

		/// <summary>
		/// Null when a V1 bag had the flag off, or when a later bag lacked key 19.
		/// </summary>
		public float? FixedThrValue => this.fixedThrValueDataItem.Value;

		public MaplawType MaplawType => this.maplawTypeDataItem.Value;

		public double? LogarithmicMaplawCompression => this.logarithmicMaplawCompressionDataItem.Value;

		/// <summary>
		/// Returns the array made by ToArray or by GetOptionalArrayItem, not the collection the
		/// caller passed in.
		/// </summary>
		public IReadOnlyList<double> SShapedMaplawAnchorPointsX => this.sShapedMaplawAnchorPointsXDataItem.Value;

		public IReadOnlyList<double> SShapedMaplawAnchorPointsY => this.sShapedMaplawAnchorPointsYDataItem.Value;

		public Guid AudiogramIdentity => this.audiogramIdentityDataItem.Value;
        
		public bool ProcessorLowBatteryLed => this.processorLowBatteryLedDataItem.Value;

		/// <summary>
		/// Nullable, because the bag constructor reads it as an optional item.
		/// </summary>
		public bool? ProcessorStatusLed => this.processorStatusLedDataItem.Value;

		public bool ProcessorWarningConfirmationLed => this.processorWarningConfirmationLedDataItem.Value;

		public bool ProcessorWarningAlert => this.processorWarningAlertDataItem.Value;

		public bool ProcessorConfirmationAlert => this.processorConfirmationAlertDataItem.Value;

		public byte ProcessorAlertLoudness => this.processorAlertLoudnessDataItem.Value;

		public short EasCutoffFrequency => this.easCutoffFrequencyDataItem.Value;

		public byte EasMinimumLowerVolume => this.easMinimumLowerVolumeDataItem.Value;

		public byte EasMaximumUpperVolume => this.easMaximumUpperVolumeDataItem.Value;

		public float EasGainFactor => this.easGainFactorDataItem.Value;

		public sbyte EasMinimumVolume => this.easMinimumVolumeDataItem.Value;

		public sbyte EasMaximumVolume => this.easMaximumVolumeDataItem.Value;

		public StrategyType StrategyType => this.strategyTypeDataItem.Value;

		public bool UseMaxStimulationRate => this.useMaxStimulationRateDataItem.Value;

		/// <summary>
		/// Returned as stored, even when UseMaxStimulationRate is true.
		/// </summary>
		public int StimulationRate => this.stimulationRateDataItem.Value;

		public bool UseMaxCsssLimit => this.useMaxCsssLimitDataItem.Value;

		/// <summary>
		/// Likewise returned as stored, even when UseMaxCsssLimit is true.
		/// </summary>
		public int CsssFrequencyLimit => this.csssFrequencyLimitDataItem.Value;

		public bool AutoAdjustComplianceLevel => this.autoAdjustComplianceLevelDataItem.Value;

		public float ComplianceLevelFactor => this.complianceLevelFactorDataItem.Value;

		public float CicParameterAlpha => this.cicParameterAlphaDataItem.Value;

		public float CicParameterBeta => this.cicParameterBetaDataItem.Value;

		public VolumeMode VolumeMode => this.volumeModeDataItem.Value;

		public PulseShape PulseShape => this.pulseShapeDataItem.Value;

		public PulsePolarity PulsePolarity => this.pulsePolarityDataItem.Value;

		public ushort InterPhaseGap => this.interPhaseGapDataItem.Value;

		public bool EasCutoffFrequencySynchronization => this.easCutoffFrequencySynchronizationDataItem.Value;

		#endregion

		#region Serializable Data

		/// <summary>
		/// Reports V2 as this type's format version to the base class; the compression-ratio
		/// conversion and the fixed THR handling above follow the V2 layout.
		/// </summary>
		protected override DescriptiveDataVersion Version => DescriptiveDataVersion.V2;

		public override SerializableDataBag CreateSerializableDataBag()
		{
			// The base bag is created first, so the shared metadata items are present before the
			// fitting's own items are added.
			var bag = base.CreateSerializableDataBag();

			bag.AddItem(Keys.Identity, this.identityDataItem);
			// Only the name is given a maxLength; what AddItem does with a longer name is decided
			// in the bag.
			bag.AddItem(Keys.Name, this.nameDataItem, maxLength: 100);
			bag.AddEnumItem(Keys.ProcessorType, this.processorTypeDataItem);
			bag.AddEnumItem(Keys.ProcessorCoilType, this.processorCoilTypeDataItem);
			bag.AddItem(Keys.CompressionRatio, this.compressionRatioDataItem);
			// The nullable enum items are passed like the others; the existing comment on fixed
			// THR handling notes that nullables are omitted when unset.
			bag.AddEnumItem(Keys.InitialMclSourceType, this.initialMclSourceTypeDataItem);
			bag.AddEnumItem(Keys.FrequencyBandDistributionType, this.frequencyBandDistributionTypeDataItem);
			bag.AddItem(Keys.MinimumOfLowerFrequencies, this.minimumOfLowerFrequenciesDataItem);
			bag.AddItem(Keys.MaximumOfUpperFrequencies, this.maximumOfUpperFrequenciesDataItem);
			// The voltages are written as nullable items, matching the optional reads in the bag
			// constructor.
			bag.AddItem(Keys.HighLoadVoltage, this.highLoadVoltageDataItem);
			bag.AddItem(Keys.ZeroLoadVoltage, this.zeroLoadVoltageDataItem);
			// The timestamp is left out when it holds no value. Reading it back then gives the
			// creation timestamp rather than the original value.
			bag.AddItem(
				Keys.TelemetryMeasurementTimestamp,
				this.telemetryMeasurementTimestampDataItem,
				isTimeIncluded: true);
			bag.AddEnumItem(Keys.TelemetryProcessorType, this.telemetryProcessorTypeDataItem);
			bag.AddEnumItem(Keys.TelemetryCoilType, this.telemetryCoilTypeDataItem);
			bag.AddItem(Keys.DefaultVolume, this.defaultVolumeDataItem);
			bag.AddItem(Keys.MinimumVolume, this.minimumVolumeDataItem);
			bag.AddItem(Keys.MaximumVolume, this.maximumVolumeDataItem);
			// Only the value key is written, never the V1 flag, so a V1 bag read and saved again
			// comes out in the V2 layout.
			bag.AddItem(Keys.FixedThrValue, this.fixedThrValueDataItem);
			bag.AddEnumItem(Keys.MaplawType, this.maplawTypeDataItem);
			bag.AddItem(Keys.LogarithmicMaplawCompression, this.logarithmicMaplawCompressionDataItem);
			// Arrays go through AddArrayItem, which pairs with GetOptionalArrayItem on the read
			// side.
			bag.AddArrayItem(Keys.SShapedMaplawAnchorPointsX, this.sShapedMaplawAnchorPointsXDataItem);
			bag.AddArrayItem(Keys.SShapedMaplawAnchorPointsY, this.sShapedMaplawAnchorPointsYDataItem);
			bag.AddItem(Keys.AudiogramIdentity, this.audiogramIdentityDataItem);
			bag.AddItem(Keys.ProcessorLowBatteryLed, this.processorLowBatteryLedDataItem);
			// The status LED item is written with whatever version it carries, and the reader
			// treats it as optional.
			bag.AddItem(Keys.ProcessorStatusLed, this.processorStatusLedDataItem);
			bag.AddItem(Keys.ProcessorWarningConfirmationLed, this.processorWarningConfirmationLedDataItem);
			bag.AddItem(Keys.ProcessorWarningAlert, this.processorWarningAlertDataItem);
			bag.AddItem(Keys.ProcessorConfirmationAlert, this.processorConfirmationAlertDataItem);
			bag.AddItem(Keys.ProcessorAlertLoudness, this.processorAlertLoudnessDataItem);
			bag.AddItem(Keys.EasCutoffFrequency, this.easCutoffFrequencyDataItem);
			bag.AddItem(Keys.EasMinimumLowerVolume, this.easMinimumLowerVolumeDataItem);
			bag.AddItem(Keys.EasMaximumUpperVolume, this.easMaximumUpperVolumeDataItem);
			bag.AddItem(Keys.EasGainFactor, this.easGainFactorDataItem);
			bag.AddItem(Keys.EasMinimumVolume, this.easMinimumVolumeDataItem);
			bag.AddItem(Keys.EasMaximumVolume, this.easMaximumVolumeDataItem);
			bag.AddEnumItem(Keys.StrategyType, this.strategyTypeDataItem);
			bag.AddItem(Keys.UseMaxStimulationRate, this.useMaxStimulationRateDataItem);
			bag.AddItem(Keys.StimulationRate, this.stimulationRateDataItem);
			bag.AddItem(Keys.UseMaxCsssLimit, this.useMaxCsssLimitDataItem);
			bag.AddItem(Keys.CsssFrequencyLimit, this.csssFrequencyLimitDataItem);
			bag.AddItem(Keys.AutoAdjustComplianceLevel, this.autoAdjustComplianceLevelDataItem);
			bag.AddItem(Keys.ComplianceLevelFactor, this.complianceLevelFactorDataItem);
			bag.AddItem(Keys.CicParameterAlpha, this.cicParameterAlphaDataItem);
			bag.AddItem(Keys.CicParameterBeta, this.cicParameterBetaDataItem);
			bag.AddEnumItem(Keys.VolumeMode, this.volumeModeDataItem);
			bag.AddEnumItem(Keys.PulseShape, this.pulseShapeDataItem);
			bag.AddEnumItem(Keys.PulsePolarity, this.pulsePolarityDataItem);
			bag.AddItem(Keys.InterPhaseGap, this.interPhaseGapDataItem);
			bag.AddItem(Keys.EasCutoffFrequencySynchronization, this.easCutoffFrequencySynchronizationDataItem);

			// Null channel slots are skipped. For example, channels [a, null, b] produce two
			// children, and reading them back gives a two-entry list, so positions after the gap
			// move down by one.
			foreach (var fittingChannel in this.FittingChannels)
			{
				if (fittingChannel != null)
				{
					bag.Children.Add(fittingChannel.CreateSerializableDataBag());
				}
			}

			// Filter-bank children are added after all channel children. Because the reader sorts
			// children by type, this order affects only the sequence inside the bag.
			foreach (var easFilterBanks in this.EasFilters)
			{
				if (easFilterBanks != null)
				{
					bag.Children.Add(easFilterBanks.CreateSerializableDataBag());
				}
			}

			// The caller receives the filled bag; this object keeps no reference to it.
			return bag;
		}

		#endregion
	}
}
