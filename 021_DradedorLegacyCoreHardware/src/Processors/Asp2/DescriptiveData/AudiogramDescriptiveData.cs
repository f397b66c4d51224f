/*
 * Holds one audiogram record and converts it both ways between constructor arguments and a
 * SerializableDataBag. It has four measured curves (air, bone, comfortable and uncomfortable),
 * each kept as three separate lists of frequencies, hearing levels and state bytes. Each value is
 * wrapped in a DataItem together with a DescriptiveDataVersion. The shared block-root fields and
 * the bag header come from BlockRootDescriptiveData. CreateSerializableDataBag adds this class's
 * items under keys 0 to 14 after the base class has filled the bag, and the bag constructor reads
 * them back from the same keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dradedor.Legacy.Core.Hardware.Processors.DescriptiveData;

namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData
{
    /// <summary>
    /// An audiogram record whose block-root header is tagged with DescriptiveDataType.Audiogram.
    /// The constructors pass this type to the base class, and the base class rejects a bag whose
    /// TypeId differs from it.
    /// </summary>
    public class AudiogramDescriptiveData : BlockRootDescriptiveData
    {
        /// <summary>
        /// Scalar items. Identity, name and aided are always present, so they are read with
        /// required getters rather than the optional helpers.
        /// </summary>
        private readonly DataItem<Guid> identityDataItem;
        private readonly DataItem<string> nameDataItem;
        private readonly DataItem<bool> aidedDataItem;

        /// <summary>
        /// Curve items. The frequency, level and state lists of a curve are separate DataItems, and
        /// each carries its own version.
        /// </summary>
        private readonly DataItem<IReadOnlyList<int>> airFrequenciesDataItem;
        private readonly DataItem<IReadOnlyList<float>> airHearingLevelsDataItem;
        private readonly DataItem<IReadOnlyList<byte>> airStatesDataItem;

        private readonly DataItem<IReadOnlyList<int>> boneFrequenciesDataItem;
        private readonly DataItem<IReadOnlyList<float>> boneHearingLevelsDataItem;
        private readonly DataItem<IReadOnlyList<byte>> boneStatesDataItem;

        private readonly DataItem<IReadOnlyList<int>> comfortableFrequenciesDataItem;
        private readonly DataItem<IReadOnlyList<float>> comfortableHearingLevelsDataItem;
        private readonly DataItem<IReadOnlyList<byte>> comfortableStatesDataItem;

        private readonly DataItem<IReadOnlyList<int>> uncomfortableFrequenciesDataItem;
        private readonly DataItem<IReadOnlyList<float>> uncomfortableHearingLevelsDataItem;
        private readonly DataItem<IReadOnlyList<byte>> uncomfortableStatesDataItem;

        /// <summary>
        /// Item keys for this record. Their range, 0 to 14, does not overlap the block-root keys
        /// 10001 to 10007, which are written into the same bag by the base class.
        /// </summary>
        private static class Keys
        {
            public const ushort Identity = 0;
            public const ushort Name = 1;
            public const ushort Aided = 2;

            public const ushort AirFrequencies = 3;
            public const ushort AirHearingLevels = 4;
            public const ushort AirStates = 5;

            public const ushort BoneFrequencies = 6;
            public const ushort BoneHearingLevels = 7;
            public const ushort BoneStates = 8;

            public const ushort ComfortableFrequencies = 9;
            public const ushort ComfortableHearingLevels = 10;
            public const ushort ComfortableStates = 11;

            public const ushort UncomfortableFrequencies = 12;
            public const ushort UncomfortableHearingLevels = 13;
            public const ushort UncomfortableStates = 14;
        }

        /// <summary>
        /// Builds a record from plain values. Each curve list is copied into an array, so later
        /// changes to the caller's collection do not reach this object. A null collection makes
        /// ToArray throw before any version is worked out.
        /// </summary>
        public AudiogramDescriptiveData(
             string softwareProduct,
             string softwareVersion,
             DateTime creationTimestamp,
             DateTime modificationTimestamp,
             string hardwareProduct,
             string hardwareVersion,
             string hardwareSerialNumber,

             Guid identity,
             string name,
             bool aided,

             IReadOnlyCollection<int> airFrequencies,
             IReadOnlyCollection<float> airHearingLevels,
             IReadOnlyCollection<byte> airStates,

             IReadOnlyCollection<int> boneFrequencies,
             IReadOnlyCollection<float> boneHearingLevels,
             IReadOnlyCollection<byte> boneStates,

             IReadOnlyCollection<int> comfortableFrequencies,
             IReadOnlyCollection<float> comfortableHearingLevels,
             IReadOnlyCollection<byte> comfortableStates,

             IReadOnlyCollection<int> uncomfortableFrequencies,
             IReadOnlyCollection<float> uncomfortableHearingLevels,
             IReadOnlyCollection<byte> uncomfortableStates)
            : base(
                  DescriptiveDataType.Audiogram,
                  softwareProduct,
                  softwareVersion,
                  creationTimestamp,
                  modificationTimestamp,
                  hardwareProduct,
                  hardwareVersion,
                  hardwareSerialNumber)
       {
            // The scalar items are always tagged V1, because they always hold a value.
            identityDataItem = (identity, DescriptiveDataVersion.V1);

            nameDataItem = (name, DescriptiveDataVersion.V1);
            aidedDataItem = (aided, DescriptiveDataVersion.V1);

            // Each list gets its version from its own contents: a non-empty list is tagged V1 and
            // an empty one V2. For example, five air frequencies with an empty airStates list give
            // frequencies V1 and states V2 within the same curve.
            airFrequenciesDataItem = (airFrequencies.ToArray(), DetermineVersion(airFrequencies));
            airHearingLevelsDataItem = (airHearingLevels.ToArray(), DetermineVersion(airHearingLevels));
            airStatesDataItem = (airStates.ToArray(), DetermineVersion(airStates));

            boneFrequenciesDataItem = (boneFrequencies.ToArray(), DetermineVersion(boneFrequencies));
            boneHearingLevelsDataItem = (boneHearingLevels.ToArray(), DetermineVersion(boneHearingLevels));
            boneStatesDataItem = (boneStates.ToArray(), DetermineVersion(boneStates));

            comfortableFrequenciesDataItem = (comfortableFrequencies.ToArray(), DetermineVersion(comfortableFrequencies));
            comfortableHearingLevelsDataItem = (comfortableHearingLevels.ToArray(), DetermineVersion(comfortableHearingLevels));
            comfortableStatesDataItem = (comfortableStates.ToArray(), DetermineVersion(comfortableStates));

            uncomfortableFrequenciesDataItem = (uncomfortableFrequencies.ToArray(), DetermineVersion(uncomfortableFrequencies));
            uncomfortableHearingLevelsDataItem = (uncomfortableHearingLevels.ToArray(), DetermineVersion(uncomfortableHearingLevels));
            uncomfortableStatesDataItem = (uncomfortableStates.ToArray(), DetermineVersion(uncomfortableStates));
        }

        /// <summary>
        /// Rebuilds a record from a bag. The base constructors first check that the bag is not null
        /// and that its type is Audiogram, and they read the header fields. After that, each item
        /// here is read by key.
        /// </summary>
        public AudiogramDescriptiveData(SerializableDataBag source)
            : base(source, DescriptiveDataType.Audiogram)
        {
            // The identity comes through a dedicated GUID getter. Name and aided are read as
            // primitives, and the version byte stored with each one is cast back to
            // DescriptiveDataVersion.
            identityDataItem = source.GetGuidItem(Keys.Identity);
            (string name, byte version) nameResult = source.GetPrimitive<string>(Keys.Name);
            nameDataItem = (nameResult.name, (DescriptiveDataVersion)nameResult.version);
            (bool aided, byte version) aidedResult = source.GetPrimitive<bool>(Keys.Aided);
            aidedDataItem = (aidedResult.aided, (DescriptiveDataVersion)aidedResult.version);

            // In a V1 bag every curve list is read as a required array. In any other bag a missing
            // key gives an empty array tagged V2, so the curve properties never return null when
            // the key is absent.
            airFrequenciesDataItem = GetOptionalArrayItem<int>(source, Keys.AirFrequencies);
            airHearingLevelsDataItem = GetOptionalArrayItem<float>(source, Keys.AirHearingLevels);
            airStatesDataItem = GetOptionalArrayItem<byte>(source, Keys.AirStates);

            boneFrequenciesDataItem = GetOptionalArrayItem<int>(source, Keys.BoneFrequencies);
            boneHearingLevelsDataItem = GetOptionalArrayItem<float>(source, Keys.BoneHearingLevels);
            boneStatesDataItem = GetOptionalArrayItem<byte>(source, Keys.BoneStates);

            comfortableFrequenciesDataItem = GetOptionalArrayItem<int>(source, Keys.ComfortableFrequencies);
            comfortableHearingLevelsDataItem = GetOptionalArrayItem<float>(source, Keys.ComfortableHearingLevels);
            comfortableStatesDataItem = GetOptionalArrayItem<byte>(source, Keys.ComfortableStates);

            uncomfortableFrequenciesDataItem = GetOptionalArrayItem<int>(source, Keys.UncomfortableFrequencies);
            uncomfortableHearingLevelsDataItem = GetOptionalArrayItem<float>(source, Keys.UncomfortableHearingLevels);
            uncomfortableStatesDataItem = GetOptionalArrayItem<byte>(source, Keys.UncomfortableStates);
        }

        /// <summary>
        /// The properties only unwrap the stored values. Version tags stay internal and are used
        /// only when writing the bag.
        /// </summary>
        public Guid Identity => identityDataItem.Value;
        public string Name => nameDataItem.Value;
        public bool Aided => aidedDataItem.Value;

        public IReadOnlyList<int> AirFrequencies => airFrequenciesDataItem.Value;
        public IReadOnlyList<float> AirHearingLevels => airHearingLevelsDataItem.Value;
        public IReadOnlyList<byte> AirStates => airStatesDataItem.Value;

        public IReadOnlyList<int> BoneFrequencies => boneFrequenciesDataItem.Value;
        public IReadOnlyList<float> BoneHearingLevels => boneHearingLevelsDataItem.Value;
        public IReadOnlyList<byte> BoneStates => boneStatesDataItem.Value;

        public IReadOnlyList<int> ComfortableFrequencies => comfortableFrequenciesDataItem.Value;
        public IReadOnlyList<float> ComfortableHearingLevels => comfortableHearingLevelsDataItem.Value;
        public IReadOnlyList<byte> ComfortableStates => comfortableStatesDataItem.Value;

        public IReadOnlyList<int> UncomfortableFrequencies => uncomfortableFrequenciesDataItem.Value;
        public IReadOnlyList<float> UncomfortableHearingLevels => uncomfortableHearingLevelsDataItem.Value;
        public IReadOnlyList<byte> UncomfortableStates => uncomfortableStatesDataItem.Value;

        /// <summary>
        /// Records of this type are written with bag version V2. When such a bag is read back, the
        /// curve lists take the optional-key path in GetOptionalArrayItem. Only bags stamped V1
        /// take the required-array path.
        /// </summary>
        protected override DescriptiveDataVersion Version => DescriptiveDataVersion.V2;

        /// <summary>
        /// The base call runs first. It creates the bag header and adds the block-root fields, and
        /// the audiogram items are then appended to that same bag.
        /// </summary>
        public override SerializableDataBag CreateSerializableDataBag()
        {
            SerializableDataBag dataBag = base.CreateSerializableDataBag();
            dataBag.AddItem(Keys.Identity, this.identityDataItem);
            dataBag.AddItem(Keys.Name, this.nameDataItem, 50);
            dataBag.AddItem(Keys.Aided, this.aidedDataItem);

            // The arrays are written together with the version each one carries. An empty list
            // therefore goes out tagged V2, and on reading, the optional path returns it with that
            // version.
            dataBag.AddArrayItem(Keys.AirFrequencies, this.airFrequenciesDataItem);
            dataBag.AddArrayItem(Keys.AirHearingLevels, this.airHearingLevelsDataItem);
            dataBag.AddArrayItem(Keys.AirStates, this.airStatesDataItem);

            dataBag.AddArrayItem(Keys.BoneFrequencies, this.boneFrequenciesDataItem);
            dataBag.AddArrayItem(Keys.BoneHearingLevels, this.boneHearingLevelsDataItem);
            dataBag.AddArrayItem(Keys.BoneStates, this.boneStatesDataItem);

            dataBag.AddArrayItem(Keys.ComfortableFrequencies, this.comfortableFrequenciesDataItem);
            dataBag.AddArrayItem(Keys.ComfortableHearingLevels, this.comfortableHearingLevelsDataItem);
            dataBag.AddArrayItem(Keys.ComfortableStates, this.comfortableStatesDataItem);

            dataBag.AddArrayItem(Keys.UncomfortableFrequencies, this.uncomfortableFrequenciesDataItem);
            dataBag.AddArrayItem(Keys.UncomfortableHearingLevels, this.uncomfortableHearingLevelsDataItem);
            dataBag.AddArrayItem(Keys.UncomfortableStates, this.uncomfortableStatesDataItem);

            return dataBag;
        }
    }
}
