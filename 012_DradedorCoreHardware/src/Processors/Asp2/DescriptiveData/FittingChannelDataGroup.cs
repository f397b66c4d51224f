/*
 * Holds one electrode channel's fitting values as versioned, keyed data items so they can be
 * written to a DataBag and read back from one. Two constructors fill it from domain objects, one
 * for an enabled FittingChannel and one for a DisabledElectrodeChannel. A third rebuilds it from a
 * DataBag, reading either the legacy V1 key layout or the V2 layout, where every item except the
 * index is optional. CreateDataBag writes every field under its key, and the Create and Get
 * methods turn the stored items back into domain objects. The fields CreateFittingChannel reads
 * are filled only on the enabled paths, while the disabled state that IsEnabled tests is filled
 * only on the disabled paths.
 */
namespace Dradedor.Core.Hardware.Processors.Asp2.DescriptiveData
{
    using Dradedor.Core.Fitting.Contracts.ElectrodeChannels;
    using Dradedor.Core.Fitting.Contracts.FittingMaps;
    using Dradedor.Core.Hardware.Processors.DescriptiveData;
    using Dradedor.Core.Utility.Common;
    using System;

    /// <summary>
    /// A <see cref="NodeDataGroup"/> implementation, containing <see cref="FittingChannelDataGroup"/> data.
    /// </summary>
    internal class FittingChannelDataGroup : NodeDataGroup
    {
        /// <summary>
        /// The node data group keys
        /// </summary>
        private static class Keys
        {
            /// <summary>
            /// The ElectrodeChannelIndex.
            /// </summary>
            public const ushort ElectrodeChannelIndex = 0x0;

            /// <summary>
            /// The IsFineStructure.
            /// </summary>
            public const ushort IsFineStructure = 0x2;

            /// <summary>
            /// The LocalDisabledState.
            /// </summary>
            public const ushort LocalDisabledState = 0x4;

            /// <summary>
            /// The LocalDisabledOtherReason.
            /// </summary>
            public const ushort LocalDisabledOtherReason = 0x5;

            /// <summary>
            /// The MinimumDuration.
            /// </summary>
            public const ushort MinimumDuration = 0x6;

            /// <summary>
            /// The MclCharge.
            /// </summary>
            public const ushort MclCharge = 0x7;

            /// <summary>
            /// The ThrCharge.
            /// </summary>
            public const ushort ThrCharge = 0x8;

            /// <summary>
            /// The ComplianceLimit.
            /// </summary>
            public const ushort ComplianceLimit = 0x9;

            /// <summary>
            /// The PhaseDuration.
            /// </summary>
            public const ushort PhaseDuration = 0xA;

            /// <summary>
            /// The ImpedanceValue.
            /// </summary>
            public const ushort ImpedanceValue = 0xB;

            /// <summary>
            /// The ImpedanceStatus.
            /// </summary>
            public const ushort ImpedanceStatus = 0xC;

            /// <summary>
            /// The InitialMclCharge.
            /// </summary>
            public const ushort InitialMclCharge = 0xD;

            /// <summary>
            /// The LowerFrequency.
            /// </summary>
            public const ushort LowerFrequency = 0xE;

            /// <summary>
            /// The UpperFrequency.
            /// </summary>
            public const ushort UpperFrequency = 0xF;

            /// <summary>
            /// The OtoplanFrequency.
            /// </summary>
            public const ushort OtoplanFrequency = 0x10;
        }

        /// <summary>
        /// The only item every constructor sets; in the two domain constructors the same index is
        /// also passed to the base class together with the group type.
        /// </summary>
        private readonly DataItem<byte> electrodeChannelIndex;

        /// <summary>
        /// This and the following nullable items stay null when the constructor that ran has no
        /// value for them.
        /// </summary>
        private readonly DataItem<bool>? isFineStructure;

        /// <summary>
        /// IsEnabled tests only whether this item is present; it holds the disabled reason as a
        /// byte and is set only by the disabled-channel constructor or when read from a bag.
        /// </summary>
        private readonly DataItem<byte>? localDisabledState;

        /// <summary>
        /// Free-text reason for a disabled channel, present only when one was supplied or stored.
        /// </summary>
        private readonly DataItem<string>? localDisabledOtherReason;

        private readonly DataItem<float>? minimumDuration;

        /// <summary>
        /// The MCL and THR charges are stored as given, and CreateFittingChannel divides each by
        /// the stored phase duration when it rebuilds a channel.
        /// </summary>
        private readonly DataItem<float>? mclCharge;

        private readonly DataItem<float>? thrCharge;

        private readonly DataItem<float>? complianceLimit;

        private readonly DataItem<float>? phaseDuration;

        private readonly DataItem<float>? impedanceValue;

        private readonly DataItem<byte>? impedanceStatus;

        private readonly DataItem<float>? initialMclCharge;

        private readonly DataItem<float>? lowerFrequency;

        private readonly DataItem<float>? upperFrequency;

        /// <summary>
        /// Filled only when the caller passed a value or a V2 bag held one; the V1 reading path
        /// never sets it.
        /// </summary>
        private readonly DataItem<float>? otoplanFrequency;

        /// <summary>
        /// Initializes a new instance of the <see cref="FittingChannelDataGroup"/> class.
        /// </summary>
        /// <param name="fittingChannel">The <see cref="FittingChannel"/> data.</param>
        /// <param name="iftResult">IFT result.</param>
        /// <param name="initialMclCharge">Initial MCL Charge.</param>
        /// <param name="otoplanFrequency">Otoplan frequency.</param>
        public FittingChannelDataGroup(FittingChannel fittingChannel, Optional<IftMeasurementResult> iftResult, double? initialMclCharge, double? otoplanFrequency)
            : base(DataGroupType.FittingChannel, fittingChannel.ElectrodeChannelIndex)
        {
            // Every value from the enabled channel is tagged as V1 data, while the Version
            // property reports V2 for the group.
            this.electrodeChannelIndex = new DataItem<byte>(fittingChannel.ElectrodeChannelIndex, DescriptiveDataVersion.V1);
            this.isFineStructure = new DataItem<bool>(fittingChannel.IsFineStructure, DescriptiveDataVersion.V1);
            // Doubles are narrowed with Convert.ToSingle, so values keep only float precision,
            // about seven significant digits.
            this.minimumDuration = new DataItem<float>(Convert.ToSingle(fittingChannel.Stimulation.MinimumPhaseDuration), DescriptiveDataVersion.V1);
            this.phaseDuration = new DataItem<float>(Convert.ToSingle(fittingChannel.Stimulation.PhaseDuration), DescriptiveDataVersion.V1);
            this.mclCharge = new DataItem<float>(Convert.ToSingle(fittingChannel.Stimulation.MclCharge), DescriptiveDataVersion.V1);
            this.thrCharge = new DataItem<float>(Convert.ToSingle(fittingChannel.Stimulation.ThrCharge), DescriptiveDataVersion.V1);
            // The three IFT items are set together or not at all, which matches
            // GetIftMeasurementResult reading all three together.
            if (iftResult.HasValue)
            {
                this.complianceLimit = new DataItem<float>(Convert.ToSingle(iftResult.Value.ComplianceLimit), DescriptiveDataVersion.V1);
                this.impedanceValue = new DataItem<float>(Convert.ToSingle(iftResult.Value.ImpedanceValue), DescriptiveDataVersion.V1);
                this.impedanceStatus = new DataItem<byte>(iftResult.Value.ImpedanceStatus.ToByte(), DescriptiveDataVersion.V1);
            }

            // Left null when no initial MCL charge is given, so InitialMclCharge then returns
            // null.
            if (initialMclCharge.HasValue)
            {
                this.initialMclCharge = new DataItem<float>(Convert.ToSingle(initialMclCharge.Value), DescriptiveDataVersion.V1);
            }

            // The frequency band limits are taken only on this enabled path; the disabled
            // constructor leaves them null.
            this.lowerFrequency = new DataItem<float>(Convert.ToSingle(fittingChannel.FrequencyBand.LowerFrequency), DescriptiveDataVersion.V1);
            this.upperFrequency = new DataItem<float>(Convert.ToSingle(fittingChannel.FrequencyBand.UpperFrequency), DescriptiveDataVersion.V1);
            if (otoplanFrequency.HasValue)
            {
                this.otoplanFrequency = new DataItem<float>(Convert.ToSingle(otoplanFrequency.Value), DescriptiveDataVersion.V1);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FittingChannelDataGroup"/> class.
        /// </summary>
        /// <param name="disabledElectrodeChannel">The <see cref="DisabledElectrodeChannel"/> data.</param>
        /// <param name="iftResult">IFT result.</param>
        /// <param name="initialMclCharge">Initial MCL Charge.</param>
        /// <param name="otoplanFrequency">Otoplan frequency.</param>
        public FittingChannelDataGroup(DisabledElectrodeChannel disabledElectrodeChannel, Optional<IftMeasurementResult> iftResult, double? initialMclCharge, double? otoplanFrequency)
            : base(DataGroupType.FittingChannel, disabledElectrodeChannel.Index)
        {
            // No stimulation, fine-structure or frequency items are set here, so this instance
            // holds nothing for CreateFittingChannel to read.
            this.electrodeChannelIndex = new DataItem<byte>(disabledElectrodeChannel.Index, DescriptiveDataVersion.V1);
            // The disabled reason enum is stored as its byte value, and
            // CreateDisabledElectrodeChannel converts it back with ToEnum.
            this.localDisabledState = new DataItem<byte>(disabledElectrodeChannel.Reason.ToByte(), DescriptiveDataVersion.V1);
            if (disabledElectrodeChannel.ReasonUserSpecified.HasValue)
            {
                // The user-specified reason text is passed through Truncate with a limit of 60
                // before it is stored.
                this.localDisabledOtherReason = new DataItem<string>(disabledElectrodeChannel.ReasonUserSpecified.Value.Truncate(60), DescriptiveDataVersion.V1);
            }

            if (iftResult.HasValue)
            {
                this.complianceLimit = new DataItem<float>(Convert.ToSingle(iftResult.Value.ComplianceLimit), DescriptiveDataVersion.V1);
                this.impedanceValue = new DataItem<float>(Convert.ToSingle(iftResult.Value.ImpedanceValue), DescriptiveDataVersion.V1);
                this.impedanceStatus = new DataItem<byte>(iftResult.Value.ImpedanceStatus.ToByte(), DescriptiveDataVersion.V1);
            }

            if (initialMclCharge.HasValue)
            {
                this.initialMclCharge = new DataItem<float>(Convert.ToSingle(initialMclCharge.Value), DescriptiveDataVersion.V1);
            }

            if (otoplanFrequency.HasValue)
            {
                this.otoplanFrequency = new DataItem<float>(Convert.ToSingle(otoplanFrequency.Value), DescriptiveDataVersion.V1);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FittingChannelDataGroup"/> class.
        /// </summary>
        /// <param name="source">The <see cref="DataBag"/> data.</param>
        public FittingChannelDataGroup(DataBag source)
            : base(source, DataGroupType.FittingChannel)
        {
            // The index is read as a required primitive in both versions, unlike the other items
            // in the V2 branch.
            this.electrodeChannelIndex = source.GetPrimitive<byte>(FittingChannelDataGroup.Keys.ElectrodeChannelIndex);
            // V1 bags use a different layout: key 3 held a disabled reason, keys 4 and 5 are read
            // as optional with fallbacks of 0 and the empty string, and the IFT and initial MCL
            // items are required.
            if (source.Version == DescriptiveDataVersion.V1)
            {
                // Legacy reading of data, before the log was upgraded to version 2:
                DataItem<byte> localDisabledReason = source.GetPrimitive<byte>(3);
                this.localDisabledState = source.GetOptionalByteItemV1(4, 0);
                this.localDisabledOtherReason = source.GetOptionalStringItemV1(5, string.Empty);
                // Stimulation, fine-structure and frequency items are read only when the legacy
                // reason is 0 and no disabled-state item is present; for example, a V1 bag with
                // key 3 equal to 2 leaves them all null.
                if (localDisabledReason.Value == 0 && this.localDisabledState.HasValue == false)
                {
                    this.isFineStructure = source.GetPrimitive<bool>(FittingChannelDataGroup.Keys.IsFineStructure);
                    this.minimumDuration = source.GetPrimitive<float>(FittingChannelDataGroup.Keys.MinimumDuration);
                    this.mclCharge = source.GetPrimitive<float>(FittingChannelDataGroup.Keys.MclCharge);
                    this.thrCharge = source.GetPrimitive<float>(FittingChannelDataGroup.Keys.ThrCharge);
                    this.phaseDuration = source.GetPrimitive<float>(FittingChannelDataGroup.Keys.PhaseDuration);
                    this.lowerFrequency = source.GetPrimitive<float>(FittingChannelDataGroup.Keys.LowerFrequency);
                    this.upperFrequency = source.GetPrimitive<float>(FittingChannelDataGroup.Keys.UpperFrequency);
                }

                // These four items are read with GetPrimitive in V1 whatever the channel's state,
                // unlike the optional reads in V2.
                this.complianceLimit = source.GetPrimitive<float>(FittingChannelDataGroup.Keys.ComplianceLimit);
                this.impedanceValue = source.GetPrimitive<float>(FittingChannelDataGroup.Keys.ImpedanceValue);
                this.impedanceStatus = source.GetPrimitive<byte>(FittingChannelDataGroup.Keys.ImpedanceStatus);
                this.initialMclCharge = source.GetPrimitive<float>(FittingChannelDataGroup.Keys.InitialMclCharge);
            }
            else
            {
                // In V2 every item is read as optional, so anything the bag lacks stays null.
                this.isFineStructure = source.GetOptionalPrimitive<bool>(FittingChannelDataGroup.Keys.IsFineStructure);
                this.localDisabledState = source.GetOptionalPrimitive<byte>(FittingChannelDataGroup.Keys.LocalDisabledState);
                this.localDisabledOtherReason = source.GetOptionalPrimitive<string>(FittingChannelDataGroup.Keys.LocalDisabledOtherReason);
                this.minimumDuration = source.GetOptionalPrimitive<float>(FittingChannelDataGroup.Keys.MinimumDuration);
                this.mclCharge = source.GetOptionalPrimitive<float>(FittingChannelDataGroup.Keys.MclCharge);
                this.thrCharge = source.GetOptionalPrimitive<float>(FittingChannelDataGroup.Keys.ThrCharge);
                this.phaseDuration = source.GetOptionalPrimitive<float>(FittingChannelDataGroup.Keys.PhaseDuration);
                this.complianceLimit = source.GetOptionalPrimitive<float>(FittingChannelDataGroup.Keys.ComplianceLimit);
                this.impedanceValue = source.GetOptionalPrimitive<float>(FittingChannelDataGroup.Keys.ImpedanceValue);
                this.impedanceStatus = source.GetOptionalPrimitive<byte>(FittingChannelDataGroup.Keys.ImpedanceStatus);
                this.initialMclCharge = source.GetOptionalPrimitive<float>(FittingChannelDataGroup.Keys.InitialMclCharge);
                this.lowerFrequency = source.GetOptionalPrimitive<float>(FittingChannelDataGroup.Keys.LowerFrequency);
                this.upperFrequency = source.GetOptionalPrimitive<float>(FittingChannelDataGroup.Keys.UpperFrequency);
                // Only the V2 path restores the Otoplan frequency.
                this.otoplanFrequency = source.GetOptionalPrimitive<float>(FittingChannelDataGroup.Keys.OtoplanFrequency);
            }
        }

        /// <summary>
        /// Gets electrode channel index.
        /// </summary>
        public byte ElectrodeChannelIndex => this.electrodeChannelIndex.Value;

        /// <summary>
        /// Gets the initial MCL Charge
        /// </summary>
        public float? InitialMclCharge => this.initialMclCharge?.Value;

        /// <summary>
        /// Gets the Otoplan Frequency
        /// </summary>
        public float? OtoplanFrequency => this.otoplanFrequency?.Value;

        /// <summary>
        /// Returns true if this channel is enabled.
        /// </summary>
        /// <returns>True if this channel is enabled.</returns>
        public bool IsEnabled()
        {
            // Any disabled-state item marks the channel as disabled, whatever its byte value.
            return this.localDisabledState.HasValue == false;
        }

        /// <summary>
        /// Creates a <see cref="FittingChannel"/>.
        /// </summary>
        /// <returns>The <see cref="FittingChannel"/>.</returns>
        public FittingChannel CreateFittingChannel()
        {
            // The comparer is built with a tolerance of 1e-09 and decides below whether the phase
            // duration counts as greater than zero.
            FloatComparer comparer = new FloatComparer(1e-09);
            // Both stay 0.0 when the phase duration is not greater than zero, so the divisions
            // below never run with that divisor.
            double duration = 0.0;
            double charge = 0.0;
            if (comparer.Greater(this.phaseDuration.GetValue(), 0.0))
            {
                // Each stored charge is divided by the phase duration; with an MCL charge of 30, a
                // THR charge of 6 and a phase duration of 25, charge becomes 1.2 and duration
                // becomes 0.24.
                charge = this.mclCharge.GetValue() / this.phaseDuration.GetValue();
                duration = this.thrCharge.GetValue() / this.phaseDuration.GetValue();
            }

            // The two quotients go into the first two Stimulation arguments, followed by the
            // stored phase and minimum durations, and the last argument is fixed at 0.0.
            return new FittingChannel(this.electrodeChannelIndex.Value, this.isFineStructure.GetValue(), new Stimulation(charge, duration, this.phaseDuration.GetValue(), this.minimumDuration.GetValue(), 0.0), new FrequencyBand(this.lowerFrequency.GetValue(), this.upperFrequency.GetValue()));
        }

        /// <summary>
        /// Creates a <see cref="DisabledElectrodeChannel"/>.
        /// </summary>
        /// <returns>The <see cref="DisabledElectrodeChannel"/>.</returns>
        public DisabledElectrodeChannel CreateDisabledElectrodeChannel()
        {
            // The stored byte is converted back into ElectrodeChannelDisabledReason, and the
            // free-text reason is passed as null when no item is present.
            return new DisabledElectrodeChannel(this.electrodeChannelIndex.Value, this.localDisabledState.GetValue().ToEnum<ElectrodeChannelDisabledReason>(), this.localDisabledOtherReason?.Value);
        }

        /// <summary>
        /// Gets the IFT measurement result (only applicable on enabled channels.)
        /// </summary>
        /// <returns>The IFT measurement result</returns>
        public IftMeasurementResult GetIftMeasurementResult()
        {
            // Builds the result from the three IFT items and converts the stored status byte back
            // to ChannelImpedanceStatus; the arguments run impedance first and compliance limit
            // last.
            return new IftMeasurementResult(this.impedanceValue.GetValue(), this.impedanceStatus.GetValue().ToEnum<Dradedor.Core.CommonTypes.ChannelImpedanceStatus>(), this.complianceLimit.GetValue());
        }

        /// <summary>
        /// Gets the newest version of the data group.
        /// </summary>
        protected override DescriptiveDataVersion Version
        {
            // Reports V2 as the group's version even though each item is tagged V1; the DataBag
            // constructor uses the bag's own version to choose its reading path.
            get => DescriptiveDataVersion.V2;
        }

        /// <summary>
        /// Creates a data bag from this object.
        /// </summary>
        /// <returns>The <see cref="DataBag"/>.</returns>
        public override DataBag CreateDataBag()
        {
            // The base class output comes first, then each item is added under its key from Keys;
            // nothing is written under the legacy key 3.
            DataBag output = base.CreateDataBag();
            output.AddDataItem(FittingChannelDataGroup.Keys.ElectrodeChannelIndex, this.electrodeChannelIndex);
            // Nullable items are passed as they are, so items the constructor left unset reach
            // AddDataItem as null.
            output.AddDataItem(FittingChannelDataGroup.Keys.IsFineStructure, this.isFineStructure);
            output.AddDataItem(FittingChannelDataGroup.Keys.LocalDisabledState, this.localDisabledState);
            output.AddDataItem(FittingChannelDataGroup.Keys.LocalDisabledOtherReason, this.localDisabledOtherReason);
            output.AddDataItem(FittingChannelDataGroup.Keys.MinimumDuration, this.minimumDuration);
            output.AddDataItem(FittingChannelDataGroup.Keys.MclCharge, this.mclCharge);
            output.AddDataItem(FittingChannelDataGroup.Keys.ThrCharge, this.thrCharge);
            output.AddDataItem(FittingChannelDataGroup.Keys.ComplianceLimit, this.complianceLimit);
            output.AddDataItem(FittingChannelDataGroup.Keys.PhaseDuration, this.phaseDuration);
            output.AddDataItem(FittingChannelDataGroup.Keys.ImpedanceValue, this.impedanceValue);
            output.AddDataItem(FittingChannelDataGroup.Keys.ImpedanceStatus, this.impedanceStatus);
            output.AddDataItem(FittingChannelDataGroup.Keys.InitialMclCharge, this.initialMclCharge);
            output.AddDataItem(FittingChannelDataGroup.Keys.LowerFrequency, this.lowerFrequency);
            output.AddDataItem(FittingChannelDataGroup.Keys.UpperFrequency, this.upperFrequency);
            output.AddDataItem(FittingChannelDataGroup.Keys.OtoplanFrequency, this.otoplanFrequency);
            return output;
        }
    }
}
