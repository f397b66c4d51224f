/*
 * Describes a program block root: the shared block root fields from the base class, a fitting map
 * identity, and five optional audio settings. Each setting is stored as a DataItem that pairs a
 * value with a DescriptiveDataVersion. One constructor takes typed values and narrows ints to byte
 * and doubles to float, tagging each with V1. The other reads the same items from a
 * SerializableDataBag by key. CreateSerializableDataBag writes the base items and then all six
 * items under the numbers in Keys, and the properties widen the values back to int and double.
 */
using Dradedor.Legacy.Core.Hardware.Processors.DescriptiveData;
using System;

namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData
{
    /// <summary>
    /// BlockRoot of type Program (9)
    /// </summary>
    public class ProgramDescriptiveData : BlockRootDescriptiveData
    {
        /// <summary>
        /// Has no initializer; both constructors assign it, so it always holds a value.
        /// </summary>
        private readonly DataItem<Guid> fittingMapIdentityDataItem;
        /// <summary>
        /// Optional items start as null at V1, so a missing setting is still written back with a
        /// version.
        /// </summary>
        private readonly DataItem<byte?> microphoneDampeningDataItem = (null, DescriptiveDataVersion.V1);
        private readonly DataItem<byte?> telecoilGainDataItem = (null, DescriptiveDataVersion.V1);
        private readonly DataItem<byte?> directAudioInputGainDataItem = (null, DescriptiveDataVersion.V1);
        private readonly DataItem<float?> microphoneLevelDataItem = (null, DescriptiveDataVersion.V1);
        private readonly DataItem<float?> directAudioInputLevelDataItem = (null, DescriptiveDataVersion.V1);

        public ProgramDescriptiveData(string softwareProduct, string softwareVersion, DateTime creationTimestamp,
            DateTime modificationTimestamp, string hardwareProduct, string hardwareVersion, string hardwareSerialNumber,
            Guid fittingMapIdentity, int? microphoneDampening, int? telecoilGain, int? directAudioInputGain,
            double? microphoneLevel, double? directAudioInputLevel)
            : base((DescriptiveDataType)BlockRootType.Program, softwareProduct, softwareVersion,
                creationTimestamp, modificationTimestamp, hardwareProduct, hardwareVersion, hardwareSerialNumber)
        {
            this.fittingMapIdentityDataItem = (fittingMapIdentity, DescriptiveDataVersion.V1);
            if (microphoneDampening.HasValue)
            {
                // Convert.ToByte throws OverflowException outside 0 to 255, so a dampening of 300
                // fails the whole construction.
                this.microphoneDampeningDataItem = (Convert.ToByte(microphoneDampening.Value), DescriptiveDataVersion.V1);
            }
            if (telecoilGain.HasValue)
            {
                this.telecoilGainDataItem = (Convert.ToByte(telecoilGain.Value), DescriptiveDataVersion.V1);
            }
            if (directAudioInputGain.HasValue)
            {
                this.directAudioInputGainDataItem = (Convert.ToByte(directAudioInputGain.Value), DescriptiveDataVersion.V1);
            }
            if (microphoneLevel.HasValue)
            {
                // Narrowing to float loses precision, so 0.1 is stored as about 0.100000001.
                this.microphoneLevelDataItem = (Convert.ToSingle(microphoneLevel.Value), DescriptiveDataVersion.V1);
            }
            if (directAudioInputLevel.HasValue)
            {
                this.directAudioInputLevelDataItem = (Convert.ToSingle(directAudioInputLevel.Value), DescriptiveDataVersion.V1);
            }
        }

        public ProgramDescriptiveData(SerializableDataBag source)
            : base(source, (DescriptiveDataType)BlockRootType.Program)
        {
            // Fitting map identity is read unconditionally, unlike the five optional settings
            // below.
            this.fittingMapIdentityDataItem = source.GetGuidItem(Keys.FittingMapIdentity);
            // When the key is absent, the item keeps its null-at-V1 default rather than a version
            // read from the bag.
            if (source.TryGetOptionalPrimitive(Keys.MicrophoneDampening, out byte microphoneDampeningValue, out var microphoneDampeningVersion))
            {
                this.microphoneDampeningDataItem = (microphoneDampeningValue, microphoneDampeningVersion);
            }
            if (source.TryGetOptionalPrimitive(Keys.TelecoilGain, out byte telecoilGainValue, out var telecoilGainVersion))
            {
                this.telecoilGainDataItem = (telecoilGainValue, telecoilGainVersion);
            }
            if (source.TryGetOptionalPrimitive(Keys.DirectAudioInputGain, out byte directAudioInputGainValue, out var directAudioInputGainVersion))
            {
                this.directAudioInputGainDataItem = (directAudioInputGainValue, directAudioInputGainVersion);
            }
            if (source.TryGetOptionalPrimitive(Keys.MicrophoneLevel, out float microphoneLevelValue, out var microphoneLevelVersion))
            {
                this.microphoneLevelDataItem = (microphoneLevelValue, microphoneLevelVersion);
            }
            if (source.TryGetOptionalPrimitive(Keys.DirectAudioInputLevel, out float directAudioInputLevelValue, out var directAudioInputLevelVersion))
            {
                this.directAudioInputLevelDataItem = (directAudioInputLevelValue, directAudioInputLevelVersion);
            }
        }

        public Guid FittingMapIdentity
        {
            get { return this.fittingMapIdentityDataItem.Value; }
        }

        public int? MicrophoneDampening
        {
            // Widens the stored byte to int and keeps null as null, so 200 stored reads back as
            // 200.
            get { var value = this.microphoneDampeningDataItem.Value; return value == null ? (int?)null : value.Value; }
        }

        public int? TelecoilGain
        {
            get { var value = this.telecoilGainDataItem.Value; return value == null ? (int?)null : value.Value; }
        }

        public int? DirectAudioInputGain
        {
            get { var value = this.directAudioInputGainDataItem.Value; return value == null ? (int?)null : value.Value; }
        }

        public double? MicrophoneLevel
        {
            // Widening the stored float shows its rounding, so a level given as 0.1 reads back as
            // 0.10000000149011612.
            get { var value = this.microphoneLevelDataItem.Value; return value == null ? (double?)null : value.Value; }
        }

        public double? DirectAudioInputLevel
        {
            get { var value = this.directAudioInputLevelDataItem.Value; return value == null ? (double?)null : value.Value; }
        }

        protected override DescriptiveDataVersion Version => DescriptiveDataVersion.V1;

        public override SerializableDataBag CreateSerializableDataBag()
        {
            // Base block root items go into the bag first, and this class's six items are added to
            // it afterwards.
            var bag = base.CreateSerializableDataBag();
            bag.AddItem(Keys.FittingMapIdentity, this.fittingMapIdentityDataItem);
            // Optional items are added even when their value is null; what AddItem does with a
            // null value is decided by the bag.
            bag.AddItem(Keys.MicrophoneDampening, this.microphoneDampeningDataItem);
            bag.AddItem(Keys.TelecoilGain, this.telecoilGainDataItem);
            bag.AddItem(Keys.DirectAudioInputGain, this.directAudioInputGainDataItem);
            bag.AddItem(Keys.MicrophoneLevel, this.microphoneLevelDataItem);
            bag.AddItem(Keys.DirectAudioInputLevel, this.directAudioInputLevelDataItem);
            return bag;
        }

        /// <summary>
        /// Both the bag constructor and CreateSerializableDataBag use these numbers, so changing
        /// one makes bags written earlier read the wrong item under that key.
        /// </summary>
        private static class Keys
        {
            public const ushort FittingMapIdentity = 0;
            public const ushort MicrophoneDampening = 1;
            public const ushort TelecoilGain = 2;
            public const ushort DirectAudioInputGain = 3;
            public const ushort MicrophoneLevel = 4;
            public const ushort DirectAudioInputLevel = 5;
        }
    }
}
