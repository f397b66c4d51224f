/*
 * Describes one fitting channel: its number, frequency band rank and frequency limits, a
 * fine-structure flag, global and local state bytes with a string reason, charge, duration and
 * compliance values, and the measured impedance with its status. Like the other descriptive data
 * types, it can be built from values, copied from another instance, or rebuilt from a
 * SerializableDataBag. CreateSerializableDataBag writes it back under the Keys numbers. All fields
 * are readonly, so an instance does not change once built.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.DescriptiveData
{
    #region Using Directives

    using System;
    using Dradedor.Core.Hardware.Common;
    using Dradedor.Core.Hardware.Processors.DescriptiveData;

    #endregion Using Directives

    public class FittingChannelDescriptiveData : BaseDescriptiveData
    {
        /// <summary>
        /// Passes the channel number to the base constructor as well as storing it, with type
        /// FittingChannel and version V1.
        /// </summary>
        public FittingChannelDescriptiveData(
            byte channelNumber,
            byte frequencyBandRank,
            bool isFineStructure,
            byte globalState,
            byte localState,
            string localDisabledOtherReason,
            double minimumDuration,
            double mclCharge,
            double thrCharge,
            double complianceLimit,
            double phaseDuration,
            double impedanceValue,
            ChannelImpedanceStatus impedanceStatus,
            double initialMclCharge,
            float lowerFrequency,
            float upperFrequency)
                : base(
                    DescriptiveDataType.FittingChannel,
                    channelNumber,
                    DescriptiveDataVersion.V1)
        {
            this.ChannelNumber = channelNumber;
            this.FrequencyBandRank = frequencyBandRank;
            this.IsFineStructure = isFineStructure;
            this.GlobalState = globalState;
            this.LocalState = localState;
            this.LocalDisabledOtherReason = localDisabledOtherReason;
            this.MinimumDuration = minimumDuration;
            this.MclCharge = mclCharge;
            this.ThrCharge = thrCharge;
            this.ComplianceLimit = complianceLimit;
            this.PhaseDuration = phaseDuration;
            this.ImpedanceValue = impedanceValue;
            this.ImpedanceStatus = impedanceStatus;
            this.InitialMclCharge = initialMclCharge;
            this.LowerFrequency = lowerFrequency;
            this.UpperFrequency = upperFrequency;
        }

        /// <summary>
        /// Copies through the value constructor; a null argument throws NullReferenceException when
        /// its first field is read.
        /// </summary>
        internal FittingChannelDescriptiveData(FittingChannelDescriptiveData data)
            : this(
                data.ChannelNumber,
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

        internal FittingChannelDescriptiveData(SerializableDataBag source)
            : base(source, DescriptiveDataType.FittingChannel)
        {
            // Only version 1 is read; other versions throw NotSupportedException.
            switch (source.Version)
            {
                case 1:
                    // Reads pair with the writes in CreateSerializableDataBag by key, not by
                    // position.
                    source.CopyPrimitive(Keys.ChannelNumber, ref this.ChannelNumber);
                    source.CopyPrimitive(Keys.FrequencyBandRank, ref this.FrequencyBandRank);
                    source.CopyPrimitive(Keys.IsFineStructure, ref this.IsFineStructure);
                    source.CopyPrimitive(Keys.GlobalState, ref this.GlobalState);
                    source.CopyPrimitive(Keys.LocalState, ref this.LocalState);
                    source.CopyPrimitive(Keys.LocalDisabledOtherReason, ref this.LocalDisabledOtherReason);
                    source.CopyPrimitive(Keys.MinimumDuration, ref this.MinimumDuration);
                    source.CopyPrimitive(Keys.MclCharge, ref this.MclCharge);
                    source.CopyPrimitive(Keys.ThrCharge, ref this.ThrCharge);
                    source.CopyPrimitive(Keys.ComplianceLimit, ref this.ComplianceLimit);
                    source.CopyPrimitive(Keys.PhaseDuration, ref this.PhaseDuration);
                    source.CopyPrimitive(Keys.ImpedanceValue, ref this.ImpedanceValue);
                    // Impedance status is stored as a primitive and converted back to
                    // ChannelImpedanceStatus by CopyPrimitiveToEnum.
                    source.CopyPrimitiveToEnum(Keys.ImpedanceStatus, ref this.ImpedanceStatus);
                    source.CopyPrimitive(Keys.InitialMclCharge, ref this.InitialMclCharge);
                    // The frequency limits are float fields, so they are read into float rather
                    // than double.
                    source.CopyPrimitive(Keys.LowerFrequency, ref this.LowerFrequency);
                    source.CopyPrimitive(Keys.UpperFrequency, ref this.UpperFrequency);
                    break;

                default:
                    throw new NotSupportedException("Descriptive data version not supported.");
            }
        }

        /// <summary>
        /// ChannelNumber and FrequencyBandRank are written as plain bytes; GlobalState and
        /// LocalState are raw bytes with no enum type in this class.
        /// </summary>
        public readonly byte ChannelNumber;
        public readonly byte FrequencyBandRank;
        public readonly bool IsFineStructure;
        public readonly byte GlobalState;
        public readonly byte LocalState;
        public readonly string LocalDisabledOtherReason;
        public readonly double MinimumDuration;
        public readonly double MclCharge;
        public readonly double ThrCharge;
        public readonly double ComplianceLimit;
        public readonly double PhaseDuration;
        public readonly double ImpedanceValue;
        public readonly ChannelImpedanceStatus ImpedanceStatus;
        public readonly double InitialMclCharge;
        public readonly float LowerFrequency;
        public readonly float UpperFrequency;

        internal override SerializableDataBag CreateSerializableDataBag()
        {
            // The base class's entries come first, then this type's entries under their Keys
            // numbers.
            var serializableDataBag = base.CreateSerializableDataBag();
            serializableDataBag.AddPrimitive(Keys.ChannelNumber, this.ChannelNumber);
            serializableDataBag.AddPrimitive(Keys.FrequencyBandRank, this.FrequencyBandRank);
            serializableDataBag.AddPrimitive(Keys.IsFineStructure, this.IsFineStructure);
            serializableDataBag.AddPrimitive(Keys.GlobalState, this.GlobalState);
            serializableDataBag.AddPrimitive(Keys.LocalState, this.LocalState);
            // The reason string is the only entry here given an extra argument, -1;
            // ConfigurationDescriptiveData passes 50 in the same position for its name.
            serializableDataBag.AddPrimitive(Keys.LocalDisabledOtherReason, this.LocalDisabledOtherReason, -1);
            // The double fields are written as Single, so precision beyond float is lost on a
            // round trip: a charge of 0.1 is stored as about 0.100000001490116, and that is the
            // value read back.
            serializableDataBag.AddPrimitive(Keys.MinimumDuration, this.MinimumDuration, TypeCode.Single);
            serializableDataBag.AddPrimitive(Keys.MclCharge, this.MclCharge, TypeCode.Single);
            serializableDataBag.AddPrimitive(Keys.ThrCharge, this.ThrCharge, TypeCode.Single);
            serializableDataBag.AddPrimitive(Keys.ComplianceLimit, this.ComplianceLimit, TypeCode.Single);
            serializableDataBag.AddPrimitive(Keys.PhaseDuration, this.PhaseDuration, TypeCode.Single);
            serializableDataBag.AddPrimitive(Keys.ImpedanceValue, this.ImpedanceValue, TypeCode.Single);
            // The enum goes in without a type code, and reading uses CopyPrimitiveToEnum to turn
            // it back.
            serializableDataBag.AddPrimitive(Keys.ImpedanceStatus, this.ImpedanceStatus);
            serializableDataBag.AddPrimitive(Keys.InitialMclCharge, this.InitialMclCharge, TypeCode.Single);
            // The frequency limits are already float, so they need no narrowing type code.
            serializableDataBag.AddPrimitive(Keys.LowerFrequency, this.LowerFrequency);
            serializableDataBag.AddPrimitive(Keys.UpperFrequency, this.UpperFrequency);
            return serializableDataBag;
        }

        /// <summary>
        /// Keys 0 to 15, one per field; the read and write paths both use these numbers.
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
