/*
 * Describes one filter bank: center frequency, attack and release times, expansion and compression
 * thresholds and ratios, three gain values and a maximum output, all readonly. Instances come from
 * the value constructor, from a copy of another instance, or from a SerializableDataBag.
 * CreateSerializableDataBag writes the fields back under the Keys numbers. The in-memory fields
 * are ints and doubles, but the bag entries carry narrower type codes, so what comes back from a
 * bag can differ from what went in.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.DescriptiveData
{
    #region Using Directives

    using System;
    using Dradedor.Core.Hardware.Processors.DescriptiveData;

    #endregion Using Directives

    public class EasFilterBankDescriptiveData : BaseDescriptiveData
    {
        /// <summary>
        /// Passes the filter bank number to the base constructor as well as keeping it here, with
        /// type EasFilterBank and version V1.
        /// </summary>
        public EasFilterBankDescriptiveData(
            byte filterBankNumber,
            double centerFrequency,
            int attackTime,
            int releaseTime,
            int expansionThreshold,
            double expansionRatio,
            int gain,
            int targetGain,
            int desiredGain,
            int compressionThreshold,
            double compressionRatio,
            int maximumOutput)
                : base(
                    DescriptiveDataType.EasFilterBank,
                    filterBankNumber,
                    DescriptiveDataVersion.V1)
        {
            this.FilterBankNumber = filterBankNumber;
            this.CenterFrequency = centerFrequency;
            this.AttackTime = attackTime;
            this.ReleaseTime = releaseTime;
            this.ExpansionThreshold = expansionThreshold;
            this.ExpansionRatio = expansionRatio;
            this.Gain = gain;
            this.TargetGain = targetGain;
            this.DesiredGain = desiredGain;
            this.CompressionThreshold = compressionThreshold;
            this.CompressionRatio = compressionRatio;
            this.MaximumOutput = maximumOutput;
        }

        /// <summary>
        /// Copies another instance field by field through the value constructor; a null argument
        /// throws NullReferenceException on the first field access.
        /// </summary>
        internal EasFilterBankDescriptiveData(EasFilterBankDescriptiveData data)
            : this(
                data.FilterBankNumber,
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

        internal EasFilterBankDescriptiveData(SerializableDataBag source)
            : base(source, DescriptiveDataType.EasFilterBank)
        {
            // Only version 1 is read; other versions throw NotSupportedException.
            switch (source.Version)
            {
                case 1:
                    // Each read pairs with a write below by key, not by position, and fills the
                    // int or double type the field has in memory.
                    source.CopyPrimitive(Keys.FilterBankNumber, ref this.FilterBankNumber);
                    source.CopyPrimitive(Keys.CenterFrequency, ref this.CenterFrequency);
                    source.CopyPrimitive(Keys.AttackTime, ref this.AttackTime);
                    source.CopyPrimitive(Keys.ReleaseTime, ref this.ReleaseTime);
                    source.CopyPrimitive(Keys.ExpansionThreshold, ref this.ExpansionThreshold);
                    source.CopyPrimitive(Keys.ExpansionRatio, ref this.ExpansionRatio);
                    source.CopyPrimitive(Keys.Gain, ref this.Gain);
                    source.CopyPrimitive(Keys.TargetGain, ref this.TargetGain);
                    source.CopyPrimitive(Keys.DesiredGain, ref this.DesiredGain);
                    source.CopyPrimitive(Keys.CompressionThreshold, ref this.CompressionThreshold);
                    source.CopyPrimitive(Keys.CompressionRatio, ref this.CompressionRatio);
                    source.CopyPrimitive(Keys.MaximumOutput, ref this.MaximumOutput);
                    break;

                default:
                    throw new NotSupportedException("Descriptive data version not supported.");
            }
        }

        public readonly byte FilterBankNumber;
        public readonly double CenterFrequency;
        public readonly int AttackTime;
        public readonly int ReleaseTime;
        public readonly int ExpansionThreshold;
        public readonly double ExpansionRatio;
        public readonly int Gain;
        public readonly int TargetGain;
        public readonly int DesiredGain;
        public readonly int CompressionThreshold;
        public readonly double CompressionRatio;
        public readonly int MaximumOutput;

        /// <summary>
        /// Adds this type's entries after the base class's entries, so base and derived fields
        /// travel together in one bag.
        /// </summary>
        internal override SerializableDataBag CreateSerializableDataBag()
        {
            var serializableDataBag = base.CreateSerializableDataBag();
            // The bank number is already a byte and needs no type code.
            serializableDataBag.AddPrimitive(Keys.FilterBankNumber, this.FilterBankNumber);
            // Doubles are written as Single: a center frequency of 1000.1 is stored as the nearest
            // float, 1000.0999755859375, and that is the value read back.
            serializableDataBag.AddPrimitive(Keys.CenterFrequency, this.CenterFrequency, TypeCode.Single);
            // Attack and release times are written as Int16, and the thresholds, gains and maximum
            // output below as Byte, although the fields are int.
            serializableDataBag.AddPrimitive(Keys.AttackTime, this.AttackTime, TypeCode.Int16);
            serializableDataBag.AddPrimitive(Keys.ReleaseTime, this.ReleaseTime, TypeCode.Int16);
            serializableDataBag.AddPrimitive(Keys.ExpansionThreshold, this.ExpansionThreshold, TypeCode.Byte);
            serializableDataBag.AddPrimitive(Keys.ExpansionRatio, this.ExpansionRatio, TypeCode.Single);
            serializableDataBag.AddPrimitive(Keys.Gain, this.Gain, TypeCode.Byte);
            serializableDataBag.AddPrimitive(Keys.TargetGain, this.TargetGain, TypeCode.Byte);
            serializableDataBag.AddPrimitive(Keys.DesiredGain, this.DesiredGain, TypeCode.Byte);
            serializableDataBag.AddPrimitive(Keys.CompressionThreshold, this.CompressionThreshold, TypeCode.Byte);
            serializableDataBag.AddPrimitive(Keys.CompressionRatio, this.CompressionRatio, TypeCode.Single);
            serializableDataBag.AddPrimitive(Keys.MaximumOutput, this.MaximumOutput, TypeCode.Byte);
            return serializableDataBag;
        }

        /// <summary>
        /// Keys 0 to 11, one per field, shared by the read and write paths.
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
