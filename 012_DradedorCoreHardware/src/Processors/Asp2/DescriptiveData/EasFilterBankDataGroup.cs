/*
 * Converts one filter bank's acoustic channel settings to and from a keyed DataBag, with each
 * field holding a value together with a descriptive data version. One constructor takes an
 * AcousticChannel and narrows each setting to a compact type, marking every item V1. The other
 * constructor reads each item back from a DataBag, keeping whatever version was stored with it.
 * CreateAcousticChannel widens the stored values back to int, and CreateDataBag writes all twelve
 * items under the numeric Keys that the DataBag constructor reads.
 */
using System;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Hardware.Processors.DescriptiveData;

namespace Dradedor.Core.Hardware.Processors.Asp2.DescriptiveData
{
    /// <summary>
    /// The filter bank number is passed to the base class as well as stored in its own item, so it
    /// is also written into the bag by CreateDataBag.
    /// </summary>
    internal class EasFilterBankDataGroup : NodeDataGroup
    {
        /// <summary>
        /// Each field pairs a value with its version, and the stored type sets the range that
        /// survives a round trip: byte holds 0 to 255, and short holds -32768 to 32767.
        /// </summary>
        private readonly DataItem<byte> filterBankNumber;
        private readonly DataItem<float> centerFrequency;
        private readonly DataItem<short> attackTime;
        private readonly DataItem<short> releaseTime;
        private readonly DataItem<byte> expansionThreshold;
        private readonly DataItem<float> expansionRatio;
        private readonly DataItem<byte> gain;
        private readonly DataItem<byte> targetGain;
        private readonly DataItem<byte> desiredGain;
        private readonly DataItem<byte> compressionThreshold;
        private readonly DataItem<float> compressionRatio;
        private readonly DataItem<byte> maximumOutput;

        /// <summary>
        /// Convert.ToByte and Convert.ToInt16 throw OverflowException when a setting falls outside
        /// the target range. For example, an attack time of 40000 ms fails, and so does a gain of
        /// 300 or a negative threshold. Every item built here is marked V1.
        /// </summary>
        public EasFilterBankDataGroup(byte filterBankNumber,AcousticChannel acousticChannel) : base(DataGroupType.EasFilterBank, filterBankNumber)
        {
            this.filterBankNumber = (filterBankNumber, DescriptiveDataVersion.V1);
            centerFrequency = (Convert.ToSingle(acousticChannel.CenterFrequency), DescriptiveDataVersion.V1);
            attackTime = (Convert.ToInt16(acousticChannel.AttackTimeMilliseconds), DescriptiveDataVersion.V1);
            releaseTime = (Convert.ToInt16(acousticChannel.ReleaseTimeMilliseconds), DescriptiveDataVersion.V1);
            expansionThreshold = (Convert.ToByte(acousticChannel.ExpansionThreshold), DescriptiveDataVersion.V1);
            expansionRatio = (Convert.ToSingle(acousticChannel.ExpansionRatio), DescriptiveDataVersion.V1);
            gain = (Convert.ToByte(acousticChannel.Gain), DescriptiveDataVersion.V1);
            targetGain = (Convert.ToByte(acousticChannel.TargetGain), DescriptiveDataVersion.V1);
            desiredGain = (Convert.ToByte(acousticChannel.DesiredGain), DescriptiveDataVersion.V1);
            compressionThreshold = (Convert.ToByte(acousticChannel.CompressionThreshold), DescriptiveDataVersion.V1);
            compressionRatio = (Convert.ToSingle(acousticChannel.CompressionRatio), DescriptiveDataVersion.V1);
            maximumOutput = (Convert.ToByte(acousticChannel.MaximumOutput), DescriptiveDataVersion.V1);
        }

        /// <summary>
        /// Each key is read with the same type that CreateDataBag writes for it. The stored version
        /// byte is cast straight to DescriptiveDataVersion, and a C# enum cast does not check
        /// whether the value is a defined member.
        /// </summary>
        public EasFilterBankDataGroup(DataBag source) : base(source, DataGroupType.EasFilterBank)
        {
            (byte value, byte version) = source.GetPrimitive<byte>(Keys.FilterBankNumber);
            filterBankNumber = (value, (DescriptiveDataVersion)version);

            (float centerFrequencyValue, byte centerFrequencyVersion) = source.GetPrimitive<float>(Keys.CenterFrequency);
            centerFrequency = (centerFrequencyValue, (DescriptiveDataVersion)centerFrequencyVersion);

            (short attackTimeValue, byte attackTimeVersion) = source.GetPrimitive<short>(Keys.AttackTime);
            attackTime = (attackTimeValue, (DescriptiveDataVersion)attackTimeVersion);

            (short releaseTimeValue, byte releaseTimeVersion) = source.GetPrimitive<short>(Keys.ReleaseTime);
            releaseTime = (releaseTimeValue, (DescriptiveDataVersion)releaseTimeVersion);

            (byte expansionThresholdValue, byte expansionThresholdVersion) = source.GetPrimitive<byte>(Keys.ExpansionThreshold);
            expansionThreshold = (expansionThresholdValue, (DescriptiveDataVersion)expansionThresholdVersion);

            (float expansionRatioValue, byte expansionRatioVersion) = source.GetPrimitive<float>(Keys.ExpansionRatio);
            expansionRatio = (expansionRatioValue, (DescriptiveDataVersion)expansionRatioVersion);

            (byte gainValue, byte gainVersion) = source.GetPrimitive<byte>(Keys.Gain);
            gain = (gainValue, (DescriptiveDataVersion)gainVersion);

            (byte targetGainValue, byte targetGainVersion) = source.GetPrimitive<byte>(Keys.TargetGain);
            targetGain = (targetGainValue, (DescriptiveDataVersion)targetGainVersion);

            (byte desiredGainValue, byte desiredGainVersion) = source.GetPrimitive<byte>(Keys.DesiredGain);
            desiredGain = (desiredGainValue, (DescriptiveDataVersion)desiredGainVersion);

            (byte compressionThresholdValue, byte compressionThresholdVersion) = source.GetPrimitive<byte>(Keys.CompressionThreshold);
            compressionThreshold = (compressionThresholdValue, (DescriptiveDataVersion)compressionThresholdVersion);

            (float compressionRatioValue, byte compressionRatioVersion) = source.GetPrimitive<float>(Keys.CompressionRatio);
            compressionRatio = (compressionRatioValue, (DescriptiveDataVersion)compressionRatioVersion);

            (byte maximumOutputValue, byte maximumOutputVersion) = source.GetPrimitive<byte>(Keys.MaximumOutput);
            maximumOutput = (maximumOutputValue, (DescriptiveDataVersion)maximumOutputVersion);
        }

        /// <summary>
        /// Exposes only the bank number. Every other setting is reached through
        /// CreateAcousticChannel.
        /// </summary>
        public byte FilterBankNumber => filterBankNumber.Value;

        /// <summary>
        /// Widening to Int32 loses nothing, so a channel rebuilt from a bag matches the values
        /// stored here. For example, a gain of 40 is read as byte 40 and returned as 40. The float
        /// settings are passed through unchanged. The argument order must match the AcousticChannel
        /// constructor's parameters.
        /// </summary>
        public AcousticChannel CreateAcousticChannel()
        {
            return new AcousticChannel(
                centerFrequency.Value,
                Convert.ToInt32(attackTime.Value),
                Convert.ToInt32(releaseTime.Value),
                Convert.ToInt32(expansionThreshold.Value),
                expansionRatio.Value,
                Convert.ToInt32(gain.Value),
                Convert.ToInt32(targetGain.Value),
                Convert.ToInt32(desiredGain.Value),
                Convert.ToInt32(compressionThreshold.Value),
                compressionRatio.Value,
                Convert.ToInt32(maximumOutput.Value));
        }

        /// <summary>
        /// This is the version of the group as a whole, reported to the base class. It is separate
        /// from the per-item versions that the DataBag constructor reads.
        /// </summary>
        protected override DescriptiveDataVersion Version => DescriptiveDataVersion.V1;

        public override DataBag CreateDataBag()
        {
            // The base class entries are added first, then the twelve items under their own keys.
            DataBag bag = base.CreateDataBag();

            bag.AddDataItem(Keys.FilterBankNumber, filterBankNumber);
            bag.AddDataItem(Keys.CenterFrequency, centerFrequency);
            bag.AddDataItem(Keys.AttackTime, attackTime);
            bag.AddDataItem(Keys.ReleaseTime, releaseTime);
            bag.AddDataItem(Keys.ExpansionThreshold, expansionThreshold);
            bag.AddDataItem(Keys.ExpansionRatio, expansionRatio);
            bag.AddDataItem(Keys.Gain, gain);
            bag.AddDataItem(Keys.TargetGain, targetGain);
            bag.AddDataItem(Keys.DesiredGain, desiredGain);
            bag.AddDataItem(Keys.CompressionThreshold, compressionThreshold);
            bag.AddDataItem(Keys.CompressionRatio, compressionRatio);
            bag.AddDataItem(Keys.MaximumOutput, maximumOutput);

            return bag;
        }

        /// <summary>
        /// These key numbers are shared by CreateDataBag and the DataBag constructor. Renumbering
        /// them would make bags written earlier read their items under the wrong keys.
        /// </summary>
        private static class Keys
        {
            public const ushort FilterBankNumber = 0;
            public const ushort CenterFrequency = 1;
            public const ushort AttackTime = 2;
            public const ushort ReleaseTime = 3;
            public const ushort ExpansionThreshold = 4;
            public const ushort ExpansionRatio = 5;
            public const ushort Gain = 6;
            public const ushort TargetGain = 7;
            public const ushort DesiredGain = 8;
            public const ushort CompressionThreshold = 9;
            public const ushort CompressionRatio = 10;
            public const ushort MaximumOutput = 11;
        }
    }
}
