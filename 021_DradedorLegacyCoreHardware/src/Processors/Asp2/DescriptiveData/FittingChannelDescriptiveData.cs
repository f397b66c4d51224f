/*
 * Holds one fitting channel's sixteen settings as version-tagged items and moves them to and from
 * a SerializableDataBag under fixed numeric keys. The value constructor narrows double
 * measurements to float and tags every item V1 except the optional disabled reason, which is
 * tagged V2. The bag constructor reads each item back with its stored version, handles the
 * optional reason separately and reads the impedance status through the enum helpers. The copy
 * constructor routes the public getters through the value constructor, CreateSerializableDataBag
 * writes the items back under the same keys, and the class reports V2 as its version.
 */
using System;
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Hardware.Processors.DescriptiveData;
using Dradedor.Legacy.Core.Utility.Common;

namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData
{
    public class FittingChannelDescriptiveData : BaseDescriptiveData
    {
        /// <summary>
        /// Doubles are narrowed to float with Convert.ToSingle, so 0.1 is read back through its
        /// getter as about 0.100000001490116. lowerFrequency and upperFrequency already arrive as
        /// float and are stored unchanged, and the base also receives channelNumber.
        /// </summary>
        public FittingChannelDescriptiveData(byte channelNumber, byte frequencyBandRank, bool isFineStructure,
            byte globalState, byte localState, Optional<string> localDisabledOtherReason,
            double minimumDuration, double mclCharge, double thrCharge, double complianceLimit,
            double phaseDuration, double impedanceValue, ChannelImpedanceStatus impedanceStatus,
            double initialMclCharge, float lowerFrequency, float upperFrequency)
            : base(DescriptiveDataType.FittingChannels, channelNumber)
        {
            channelNumberDataItem = (channelNumber, DescriptiveDataVersion.V1);

            frequencyBandRankDataItem = (frequencyBandRank, DescriptiveDataVersion.V1);

            isFineStructureDataItem = (isFineStructure, DescriptiveDataVersion.V1);

            globalStateDataItem = (globalState, DescriptiveDataVersion.V1);

            localStateDataItem = (localState, DescriptiveDataVersion.V1);

            // The only item tagged V2 here; it replaces the field's initial value with whatever
            // Optional the caller passes.
            localDisabledOtherReasonDataItem = (localDisabledOtherReason, DescriptiveDataVersion.V2);
            
            // Convert.ToSingle does no range check, so a double beyond float's range, such as
            // 1e40, becomes infinity rather than throwing.
            minimumDurationDataItem = (Convert.ToSingle(minimumDuration), DescriptiveDataVersion.V1);

            mclChargeDataItem = (Convert.ToSingle(mclCharge), DescriptiveDataVersion.V1);

            thrChargeDataItem = (Convert.ToSingle(thrCharge), DescriptiveDataVersion.V1);

            complianceLimitDataItem = (Convert.ToSingle(complianceLimit), DescriptiveDataVersion.V1);

            phaseDurationDataItem = (Convert.ToSingle(phaseDuration), DescriptiveDataVersion.V1);

            impedanceValueDataItem = (Convert.ToSingle(impedanceValue), DescriptiveDataVersion.V1);

            // Stored as the enum itself, and later written with AddEnumItem rather than AddItem.
            impedanceStatusDataItem = (impedanceStatus, DescriptiveDataVersion.V1);

            initialMclChargeDataItem = (Convert.ToSingle(initialMclCharge), DescriptiveDataVersion.V1);

            lowerFrequencyDataItem = (lowerFrequency, DescriptiveDataVersion.V1);

            upperFrequencyDataItem = (upperFrequency, DescriptiveDataVersion.V1);
        }

        /// <summary>
        /// Copies through the public getters into the value constructor, so the copy's items are
        /// re-tagged V1, and the reason V2, regardless of the source's stored versions. The float
        /// values widen to double and narrow back unchanged.
        /// </summary>
        public FittingChannelDescriptiveData(FittingChannelDescriptiveData data)
            : this(data.ChannelNumber,
                   data.FrequencyBandRank,
                   data.IsFineStructure,
                   data.GlobalState,
                   data.LocalState,
                   data.LocalDisabledOtherReason,
                   data.MinimumDuration,
                   data.MclCharge,
                   data.ThrCharge,
                   data.ComplianceLimit,
                   data.PhaseDuration,
                   data.ImpedanceValue,
                   data.ImpedanceStatus,
                   data.InitialMclCharge,
                   data.LowerFrequency,
                   data.UpperFrequency)
        {

        }

        /// <summary>
        /// Rebuilds the record from a bag, fetching each field by its key with the same type it is
        /// written with. Stored version bytes are cast to DescriptiveDataVersion without a range
        /// check.
        /// </summary>
        public FittingChannelDescriptiveData(SerializableDataBag source)
            : base(source, DescriptiveDataType.FittingChannels)
        {
            (byte value, byte version) channelNumberDataBuffer = source.GetPrimitive<byte>((ushort)Keys.ChannelNumber);
            channelNumberDataItem = (channelNumberDataBuffer.value, (DescriptiveDataVersion)channelNumberDataBuffer.version);
            
            (byte value, byte version) frequencyBandRankDataBuffer = source.GetPrimitive<byte>((ushort)Keys.FrequencyBandRank);
            frequencyBandRankDataItem = (frequencyBandRankDataBuffer.value, (DescriptiveDataVersion)frequencyBandRankDataBuffer.version);
            
            (bool value, byte version) isFineStructureDataBuffer = source.GetPrimitive<bool>((ushort)Keys.IsFineStructure);
            isFineStructureDataItem = (isFineStructureDataBuffer.value, (DescriptiveDataVersion)isFineStructureDataBuffer.version);

            (byte value, byte version) globalStateDataBuffer = source.GetPrimitive<byte>((ushort)Keys.GlobalState);
            globalStateDataItem = (globalStateDataBuffer.value, (DescriptiveDataVersion)globalStateDataBuffer.version);
            
            (byte value, byte version) localStateDataBuffer = source.GetPrimitive<byte>((ushort)Keys.LocalState);
            localStateDataItem = (localStateDataBuffer.value, (DescriptiveDataVersion)localStateDataBuffer.version);

            // The reason is read with TryGetOptionalPrimitive, so a bag without it leaves the
            // field at its initial value: an Optional made from null and tagged V2.
            string localDisabledOtherReasonInternal;
            byte localDisabledOtherReasonVersion;
            // A value tagged V1 is accepted only when non-empty, while any other version is
            // accepted as is. For example, V1 with "" keeps the initial value, while V1 with "x"
            // and V2 with "" are both stored.
            if (source.TryGetOptionalPrimitive<string>((ushort)Keys.LocalDisabledOtherReason, out localDisabledOtherReasonInternal, out localDisabledOtherReasonVersion)
                && (localDisabledOtherReasonVersion != (byte)DescriptiveDataVersion.V1 || !string.IsNullOrEmpty(localDisabledOtherReasonInternal)))
            {
                // The accepted value is re-tagged V2 whatever version it was stored with.
                localDisabledOtherReasonDataItem = ((Optional<string>)localDisabledOtherReasonInternal, DescriptiveDataVersion.V2);
            }

            (float value, byte version) minimumDurationDataBuffer = source.GetPrimitive<float>((ushort)Keys.MinimumDuration);
            minimumDurationDataItem = (minimumDurationDataBuffer.value, (DescriptiveDataVersion)minimumDurationDataBuffer.version);
            
            (float value, byte version) mclChargeDataBuffer = source.GetPrimitive<float>((ushort)Keys.MclCharge);
            mclChargeDataItem = (mclChargeDataBuffer.value, (DescriptiveDataVersion)mclChargeDataBuffer.version);

            (float value, byte version) thrChargeDataBuffer = source.GetPrimitive<float>((ushort)Keys.ThrCharge);
            thrChargeDataItem = (thrChargeDataBuffer.value, (DescriptiveDataVersion)thrChargeDataBuffer.version);
            
            (float value, byte version) complianceLimitDataBuffer = source.GetPrimitive<float>((ushort)Keys.ComplianceLimit);
            complianceLimitDataItem = (complianceLimitDataBuffer.value, (DescriptiveDataVersion)complianceLimitDataBuffer.version);
            
            (float value, byte version) phaseDurationDataBuffer = source.GetPrimitive<float>((ushort)Keys.PhaseDuration);
            phaseDurationDataItem = (phaseDurationDataBuffer.value, (DescriptiveDataVersion)phaseDurationDataBuffer.version);

            (float value, byte version) impedanceValueDataBuffer = source.GetPrimitive<float>((ushort)Keys.ImpedanceValue);
            impedanceValueDataItem = (impedanceValueDataBuffer.value, (DescriptiveDataVersion)impedanceValueDataBuffer.version);

            // Unlike the other fields, the enum helper's result is assigned straight to the field,
            // with no value and version to unpack here.
            impedanceStatusDataItem = source.GetEnumItem<ChannelImpedanceStatus>((ushort)Keys.ImpedanceStatus);
            
            (float value, byte version) initialMclChargeDataBuffer = source.GetPrimitive<float>((ushort)Keys.InitialMclCharge);
            initialMclChargeDataItem = (initialMclChargeDataBuffer.value, (DescriptiveDataVersion)initialMclChargeDataBuffer.version);
            
            (float value, byte version) lowerFrequencyDataBuffer = source.GetPrimitive<float>((ushort)Keys.LowerFrequency);
            lowerFrequencyDataItem = (lowerFrequencyDataBuffer.value, (DescriptiveDataVersion)lowerFrequencyDataBuffer.version);

            (float value, byte version) upperFrequencyDataBuffer = source.GetPrimitive<float>((ushort)Keys.UpperFrequency);
            upperFrequencyDataItem = (upperFrequencyDataBuffer.value, (DescriptiveDataVersion)upperFrequencyDataBuffer.version);
        }

        public byte ChannelNumber
        {
            get { return channelNumberDataItem.Value; }
        }

        public byte FrequencyBandRank
        {
            get { return frequencyBandRankDataItem.Value; }
        }

        public bool IsFineStructure
        {
            get { return isFineStructureDataItem.Value; }
        }

        public byte GlobalState
        {
            get { return globalStateDataItem.Value; }
        }

        public byte LocalState
        {
            get { return localStateDataItem.Value; }
        }

        public Optional<string> LocalDisabledOtherReason
        {
            get { return localDisabledOtherReasonDataItem.Value; }
        }

        /// <summary>
        /// These getters widen the stored floats to double; LowerFrequency and UpperFrequency below
        /// return float unchanged.
        /// </summary>
        public double MinimumDuration
        {
            get { return minimumDurationDataItem.Value; }
        }

        public double MclCharge
        {
            get { return mclChargeDataItem.Value; }
        }

        public double ThrCharge
        {
            get { return thrChargeDataItem.Value; }
        }

        public double ComplianceLimit
        {
            get { return complianceLimitDataItem.Value; }
        }

        public double PhaseDuration
        {
            get { return phaseDurationDataItem.Value; }
        }

        public double ImpedanceValue
        {
            get { return impedanceValueDataItem.Value; }
        }

        public ChannelImpedanceStatus ImpedanceStatus
        {
            get { return impedanceStatusDataItem.Value; }
        }

        public double InitialMclCharge
        {
            get { return initialMclChargeDataItem.Value; }
        }

        public float LowerFrequency
        {
            get { return lowerFrequencyDataItem.Value; }
        }

        public float UpperFrequency
        {
            get { return upperFrequencyDataItem.Value; }
        }

        /// <summary>
        /// V2, unlike the V1 tag most items carry; it matches the tag on the optional reason.
        /// </summary>
        protected override DescriptiveDataVersion Version
        {
            get { return DescriptiveDataVersion.V2; }
        }

        /// <summary>
        /// Starts from the base class's bag and adds each item with the version it carries, under
        /// the keys the bag constructor reads.
        /// </summary>
        public override SerializableDataBag CreateSerializableDataBag()
        {
            var bag = base.CreateSerializableDataBag();

            bag.AddItem((ushort)Keys.ChannelNumber, channelNumberDataItem);

            bag.AddItem((ushort)Keys.FrequencyBandRank, frequencyBandRankDataItem);

            bag.AddItem((ushort)Keys.IsFineStructure, isFineStructureDataItem);

            bag.AddItem((ushort)Keys.GlobalState, globalStateDataItem);

            bag.AddItem((ushort)Keys.LocalState, localStateDataItem);

            // Only this call passes an extra argument, 60, to AddItem, and it is made whether or
            // not a reason is set.
            bag.AddItem((ushort)Keys.LocalDisabledOtherReason, localDisabledOtherReasonDataItem, 60);

            bag.AddItem((ushort)Keys.MinimumDuration, minimumDurationDataItem);

            bag.AddItem((ushort)Keys.MclCharge, mclChargeDataItem);

            bag.AddItem((ushort)Keys.ThrCharge, thrChargeDataItem);

            bag.AddItem((ushort)Keys.ComplianceLimit, complianceLimitDataItem);

            bag.AddItem((ushort)Keys.PhaseDuration, phaseDurationDataItem);

            bag.AddItem((ushort)Keys.ImpedanceValue, impedanceValueDataItem);

            // Paired with GetEnumItem in the bag constructor.
            bag.AddEnumItem((ushort)Keys.ImpedanceStatus, impedanceStatusDataItem);

            bag.AddItem((ushort)Keys.InitialMclCharge, initialMclChargeDataItem);

            bag.AddItem((ushort)Keys.LowerFrequency, lowerFrequencyDataItem);

            bag.AddItem((ushort)Keys.UpperFrequency, upperFrequencyDataItem);

            return bag;
        }

        /// <summary>
        /// Each field pairs a value at its stored width with a version tag; these types fix the
        /// widths the bag constructor must request.
        /// </summary>
        private readonly DataItem<byte> channelNumberDataItem;
        private readonly DataItem<byte> frequencyBandRankDataItem;
        private readonly DataItem<bool> isFineStructureDataItem;
        private readonly DataItem<byte> globalStateDataItem;
        private readonly DataItem<byte> localStateDataItem;
        /// <summary>
        /// Initial value kept when a bag lacks the reason key or holds an empty V1 reason. The
        /// constructors may overwrite it, which a readonly field allows.
        /// </summary>
        private readonly DataItem<Optional<string>> localDisabledOtherReasonDataItem = ((Optional<string>)null, DescriptiveDataVersion.V2);
        private readonly DataItem<float> minimumDurationDataItem;
        private readonly DataItem<float> mclChargeDataItem;
        private readonly DataItem<float> thrChargeDataItem;
        private readonly DataItem<float> complianceLimitDataItem;
        private readonly DataItem<float> phaseDurationDataItem;
        private readonly DataItem<float> impedanceValueDataItem;
        private readonly DataItem<ChannelImpedanceStatus> impedanceStatusDataItem;
        private readonly DataItem<float> initialMclChargeDataItem;
        private readonly DataItem<float> lowerFrequencyDataItem;
        private readonly DataItem<float> upperFrequencyDataItem;

        /// <summary>
        /// Wire keys shared by the bag constructor and CreateSerializableDataBag; changing a number
        /// would make previously written bags map their values onto different fields.
        /// </summary>
        private static class Keys
        {
            public const ushort ChannelNumber = 0;
            public const ushort FrequencyBandRank = 1;
            public const ushort IsFineStructure = 2;
            public const ushort GlobalState = 3;
            public const ushort LocalState = 4;
            public const ushort LocalDisabledOtherReason = 5;
            public const ushort MinimumDuration = 6;
            public const ushort MclCharge = 7;
            public const ushort ThrCharge = 8;
            public const ushort ComplianceLimit = 9;
            public const ushort PhaseDuration = 10;
            public const ushort ImpedanceValue = 11;
            public const ushort ImpedanceStatus = 12;
            public const ushort InitialMclCharge = 13;
            public const ushort LowerFrequency = 14;
            public const ushort UpperFrequency = 15;
        }
    }
}
