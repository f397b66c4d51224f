/*
 * Holds one EAS filter bank's twelve settings as version-tagged items and moves them to and from a
 * SerializableDataBag under fixed numeric keys. Values enter in one of two ways. The first
 * constructor takes wide numeric types, narrows each to its stored width and tags it V1. The bag
 * constructor instead keeps the version each item was written with. The copy constructor reads the
 * public getters and routes them through the first constructor, and CreateSerializableDataBag
 * writes every item back under the same keys the bag constructor reads, so the two must stay in
 * step.
 */
using System;
using Dradedor.Legacy.Core.Hardware.Processors.DescriptiveData;

namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData
{
    public class EasFilterBankDescriptiveData : BaseDescriptiveData
    {
        /// <summary>
        /// Each int argument is narrowed with Convert, which throws OverflowException instead of
        /// wrapping. The byte-stored thresholds, gains and maximum output must lie in 0 to 255, so
        /// a gain of -3 or 300 fails here, and attack and release time must fit a short, -32768 to
        /// 32767. Doubles are narrowed to float, so a getter can return a slightly different value:
        /// 0.1 comes back as about 0.100000001490116. Convert.ToSingle does no range check, so a
        /// double beyond float's range becomes infinity rather than throwing.
        /// </summary>
        public EasFilterBankDescriptiveData(byte filterBankNumber, double centerFrequency, int attackTime,
            int releaseTime, int expansionThreshold, double expansionRatio, int gain, int targetGain, int desiredGain, int compressionThreshold,
            double compressionRatio, int maximumOutput)
            : base(DescriptiveDataType.EasFilterBanks, (short)filterBankNumber)
        {
            // Every item built here is tagged V1, the same version this class reports.
            filterBankNumberDataItem = (filterBankNumber, DescriptiveDataVersion.V1);
            centerFrequencyDataItem = (Convert.ToSingle(centerFrequency), DescriptiveDataVersion.V1);
            attackTimeDataItem = (Convert.ToInt16(attackTime), DescriptiveDataVersion.V1);
            releaseTimeDataItem = (Convert.ToInt16(releaseTime), DescriptiveDataVersion.V1);
            expansionThresholdDataItem = (Convert.ToByte(expansionThreshold), DescriptiveDataVersion.V1);
            expansionRatioDataItem = (Convert.ToSingle(expansionRatio), DescriptiveDataVersion.V1);
            gainDataItem = (Convert.ToByte(gain), DescriptiveDataVersion.V1);
            targetGainDataItem = (Convert.ToByte(targetGain), DescriptiveDataVersion.V1);
            desiredGainDataItem = (Convert.ToByte(desiredGain), DescriptiveDataVersion.V1);
            compressionThresholdDataItem = (Convert.ToByte(compressionThreshold), DescriptiveDataVersion.V1);
            compressionRatioDataItem = (Convert.ToSingle(compressionRatio), DescriptiveDataVersion.V1);
            maximumOutputDataItem = (Convert.ToByte(maximumOutput), DescriptiveDataVersion.V1);
        }
        /// <summary>
        /// Copies through the public getters and the value constructor, so every item of the copy
        /// is re-tagged V1 whatever versions the source held. The float, short and byte values
        /// widen to double or int and narrow back without loss.
        /// </summary>
        public EasFilterBankDescriptiveData(EasFilterBankDescriptiveData data)
            : this(data.FilterBankNumber,
                   data.CenterFrequency,
                   data.AttackTime,
                   data.ReleaseTime,
                   data.ExpansionThreshold,
                   data.ExpansionRatio,
                   data.Gain,
                   data.TargetGain,
                   data.DesiredGain,
                   data.CompressionThreshold,
                   data.CompressionRatio,
                   data.MaximumOutput)
        {

        }

        /// <summary>
        /// Rebuilds the record from a bag, fetching each field by its key with GetPrimitive of the
        /// width it is stored at. The stored version byte is cast to DescriptiveDataVersion without
        /// a range check, so an unlisted version number is kept as is.
        /// </summary>
        public EasFilterBankDescriptiveData(SerializableDataBag source)
            : base(source, DescriptiveDataType.EasFilterBanks)
        {
            (byte value, byte version) = source.GetPrimitive<byte>((ushort)Keys.FilterBankNumber);
            filterBankNumberDataItem = (value, (DescriptiveDataVersion)version);

            (float value, byte version) centerFrequencyDataBuffer = source.GetPrimitive<float>((ushort)Keys.CenterFrequency);
            // The requested type must match what CreateSerializableDataBag wrote for the key:
            // float here, not the double the getter exposes.
            centerFrequencyDataItem = (centerFrequencyDataBuffer.value, (DescriptiveDataVersion)centerFrequencyDataBuffer.version);

            (short value, byte version) attackTimeDataBuffer = source.GetPrimitive<short>((ushort)Keys.AttackTime);
            attackTimeDataItem = (attackTimeDataBuffer.value, (DescriptiveDataVersion)attackTimeDataBuffer.version);

            (short value, byte version) releaseTimeDataBuffer = source.GetPrimitive<short>((ushort)Keys.ReleaseTime);
            releaseTimeDataItem = (releaseTimeDataBuffer.value, (DescriptiveDataVersion)releaseTimeDataBuffer.version);

            (byte value, byte version) expansionThresholdDataBuffer = source.GetPrimitive<byte>((ushort)Keys.ExpansionThreshold);
            expansionThresholdDataItem = (expansionThresholdDataBuffer.value, (DescriptiveDataVersion)expansionThresholdDataBuffer.version);

            (float value, byte version) expansionRatioDataBuffer = source.GetPrimitive<float>((ushort)Keys.ExpansionRatio);
            expansionRatioDataItem = (expansionRatioDataBuffer.value, (DescriptiveDataVersion)expansionRatioDataBuffer.version);

            (byte value, byte version) gainDataBuffer = source.GetPrimitive<byte>((ushort)Keys.Gain);
            gainDataItem = (gainDataBuffer.value, (DescriptiveDataVersion)gainDataBuffer.version);

            (byte value, byte version) targetGainDataBuffer = source.GetPrimitive<byte>((ushort)Keys.TargetGain);
            targetGainDataItem = (targetGainDataBuffer.value, (DescriptiveDataVersion)targetGainDataBuffer.version);

            (byte value, byte version) desiredGainDataBuffer = source.GetPrimitive<byte>((ushort)Keys.DesiredGain);
            desiredGainDataItem = (desiredGainDataBuffer.value, (DescriptiveDataVersion)desiredGainDataBuffer.version);

            (byte value, byte version) compressionThresholdDataBuffer = source.GetPrimitive<byte>((ushort)Keys.CompressionThreshold);
            compressionThresholdDataItem = (compressionThresholdDataBuffer.value, (DescriptiveDataVersion)compressionThresholdDataBuffer.version);

            (float value, byte version) compressionRatioDataBuffer = source.GetPrimitive<float>((ushort)Keys.CompressionRatio);
            compressionRatioDataItem = (compressionRatioDataBuffer.value, (DescriptiveDataVersion)compressionRatioDataBuffer.version);

            (byte value, byte version) maximumOutputDataBuffer = source.GetPrimitive<byte>((ushort)Keys.MaximumOutput);
            maximumOutputDataItem = (maximumOutputDataBuffer.value, (DescriptiveDataVersion)maximumOutputDataBuffer.version);
        }

        public byte FilterBankNumber
        {
            get { return filterBankNumberDataItem.Value; }
        }

        /// <summary>
        /// From here the getters widen stored values, float to double and short or byte to int, so
        /// callers never see the stored width.
        /// </summary>
        public double CenterFrequency
        {
            get { return centerFrequencyDataItem.Value; }
        }

        public int AttackTime
        {
            get { return attackTimeDataItem.Value; }
        }

        public int ReleaseTime
        {
            get { return releaseTimeDataItem.Value; }
        }

        public int ExpansionThreshold
        {
            get { return expansionThresholdDataItem.Value; }
        }

        public double ExpansionRatio
        {
            get { return expansionRatioDataItem.Value; }
        }

        public int Gain
        {
            get { return gainDataItem.Value; }
        }

        public int TargetGain
        {
            get { return targetGainDataItem.Value; }
        }

        public int DesiredGain
        {
            get { return desiredGainDataItem.Value; }
        }

        public int CompressionThreshold
        {
            get { return compressionThresholdDataItem.Value; }
        }

        public double CompressionRatio
        {
            get { return compressionRatioDataItem.Value; }
        }

        public int MaximumOutput
        {
            get { return maximumOutputDataItem.Value; }
        }

        /// <summary>
        /// Fixed at V1, the tag the value constructor puts on each item.
        /// </summary>
        protected override DescriptiveDataVersion Version
        {
            get { return DescriptiveDataVersion.V1; }
        }

        /// <summary>
        /// Starts from the base class's bag and adds the twelve items, each with the version it
        /// carries. A record read from a bag therefore writes its items back with the versions it
        /// was read with.
        /// </summary>
        public override SerializableDataBag CreateSerializableDataBag()
        {
            var bag = base.CreateSerializableDataBag();

            bag.AddItem((ushort)Keys.FilterBankNumber, filterBankNumberDataItem);

            bag.AddItem((ushort)Keys.CenterFrequency, centerFrequencyDataItem);

            bag.AddItem((ushort)Keys.AttackTime, attackTimeDataItem);

            bag.AddItem((ushort)Keys.ReleaseTime, releaseTimeDataItem);

            bag.AddItem((ushort)Keys.ExpansionThreshold, expansionThresholdDataItem);

            bag.AddItem((ushort)Keys.ExpansionRatio, expansionRatioDataItem);

            bag.AddItem((ushort)Keys.Gain, gainDataItem);

            bag.AddItem((ushort)Keys.TargetGain, targetGainDataItem);

            bag.AddItem((ushort)Keys.DesiredGain, desiredGainDataItem);

            bag.AddItem((ushort)Keys.CompressionThreshold, compressionThresholdDataItem);

            bag.AddItem((ushort)Keys.CompressionRatio, compressionRatioDataItem);

            bag.AddItem((ushort)Keys.MaximumOutput, maximumOutputDataItem);

            return bag;
        }

        /// <summary>
        /// Each field pairs a value at its stored width with a version tag; these types fix the
        /// widths the bag constructor must request.
        /// </summary>
        private readonly DataItem<byte> filterBankNumberDataItem;
        private readonly DataItem<float> centerFrequencyDataItem;
        private readonly DataItem<short> attackTimeDataItem;
        private readonly DataItem<short> releaseTimeDataItem;
        private readonly DataItem<byte> expansionThresholdDataItem;
        private readonly DataItem<float> expansionRatioDataItem;
        private readonly DataItem<byte> gainDataItem;
        private readonly DataItem<byte> targetGainDataItem;
        private readonly DataItem<byte> desiredGainDataItem;
        private readonly DataItem<byte> compressionThresholdDataItem;
        private readonly DataItem<float> compressionRatioDataItem;
        private readonly DataItem<byte> maximumOutputDataItem;

        /// <summary>
        /// Wire keys shared by the bag constructor and CreateSerializableDataBag; changing a number
        /// would make previously written bags map their values onto different fields.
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
