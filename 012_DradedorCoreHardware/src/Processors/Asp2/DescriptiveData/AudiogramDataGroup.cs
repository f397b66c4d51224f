/*
 * Converts an audiogram into a descriptive data group and back. The public constructor flattens
 * each of the four hearing-level lists (air, bone, comfortable, uncomfortable) into three parallel
 * arrays of frequencies, levels and states, and CreateDataBag writes those arrays with the
 * identity and name under fixed numeric keys. CreateFromImage parses a stored byte image into a
 * DataBag and hands it to the private constructor, which picks a read path by the bag's version.
 * CreateAudiogram rebuilds the Audiogram by pairing each array triple by index, so the three
 * arrays of a list must keep the same order and length.
 */
using System;
using System.Linq;
using Dradedor.Core.Fitting.Contracts.Audiograms;
using Dradedor.Core.Hardware.Processors.DescriptiveData;
using Dradedor.Core.Utility.Common.KeyManagement;

namespace Dradedor.Core.Hardware.Processors.Asp2.DescriptiveData
{
    /// <summary>
    /// Both constructors pass DataGroupType.Audiogram and the key store on to RootDataGroup. The
    /// audiogram fields below are added on top of what the base class holds, such as the timestamps
    /// used by CreateAudiogram.
    /// </summary>
    internal class AudiogramDataGroup : RootDataGroup
    {
        /// <summary>
        /// Holds the Guid bytes from Guid.ToByteArray. Identity and CreateAudiogram turn them back
        /// with new Guid(byte[]), which throws ArgumentException unless the stored array is exactly
        /// 16 bytes long.
        /// </summary>
        private readonly DataItem<byte[]> identity;
        private readonly DataItem<string> name;
        /// <summary>
        /// The twelve optional arrays form four triples. Within a triple, index i of the
        /// frequencies, levels and states arrays describes one hearing level, and the public
        /// constructor sets or leaves null all three together.
        /// </summary>
        private readonly DataItem<int[]>? airFrequencies;
        private readonly DataItem<float[]>? airHearingLevels;
        private readonly DataItem<byte[]>? airStates;
        private readonly DataItem<int[]>? boneFrequencies;
        private readonly DataItem<float[]>? boneHearingLevels;
        private readonly DataItem<byte[]>? boneStates;
        private readonly DataItem<int[]>? comfortableFrequencies;
        private readonly DataItem<float[]>? comfortableHearingLevels;
        private readonly DataItem<byte[]>? comfortableStates;
        private readonly DataItem<int[]>? uncomfortableFrequencies;
        private readonly DataItem<float[]>? uncomfortableHearingLevels;
        private readonly DataItem<byte[]>? uncomfortableStates;

        /// <summary>
        /// Builds the group from a live audiogram: the last modifier and the creation and
        /// modification times go to the base class, and every item here is tagged V1.
        /// </summary>
        public AudiogramDataGroup(Audiogram audiogram, IAsymmetricKeyStore verificationKeyStore)
            : base(DataGroupType.Audiogram, audiogram.LastModifiedBy, audiogram.CreationTime, audiogram.LastModificationTime, verificationKeyStore)
        {
            // The (value, version) tuple converts implicitly to DataItem, so each item carries the
            // version it was written in.
            this.identity = (audiogram.Identity.ToByteArray(), DescriptiveDataVersion.V1);
            // Truncate(50) is applied before storage, so CreateAudiogram returns the stored form
            // of the name, not necessarily the original string.
            this.name = (audiogram.Name.Truncate(50), DescriptiveDataVersion.V1);

            // An empty list leaves its three fields null rather than storing zero-length arrays.
            // CreateAudiogram turns a null triple back into an empty array, so an empty list still
            // comes back empty.
            if (audiogram.AirHearingLevels.Count > 0)
            {
                this.airFrequencies = (audiogram.AirHearingLevels.Select(hl => hl.Frequency).ToArray(), DescriptiveDataVersion.V1);
                // Loudness is stored as float. CreateAudiogram casts it back with (int), which
                // truncates toward zero, so 42.9f would return as 42 and only whole values survive
                // unchanged.
                this.airHearingLevels = (audiogram.AirHearingLevels.Select(hl => Convert.ToSingle(hl.Loudness)).ToArray(), DescriptiveDataVersion.V1);
                // Each state is reduced to a byte here and restored with a (HearingLevelState)
                // cast when the audiogram is rebuilt.
                this.airStates = (audiogram.AirHearingLevels.Select(hl => hl.State.ToByte()).ToArray(), DescriptiveDataVersion.V1);
            }

            // Uses the same three-array layout as the air triple; only the source list and the
            // keys differ, and the same holds for the comfortable and uncomfortable blocks below.
            if (audiogram.BoneHearingLevels.Count > 0)
            {
                this.boneFrequencies = (audiogram.BoneHearingLevels.Select(hl => hl.Frequency).ToArray(), DescriptiveDataVersion.V1);
                this.boneHearingLevels = (audiogram.BoneHearingLevels.Select(hl => Convert.ToSingle(hl.Loudness)).ToArray(), DescriptiveDataVersion.V1);
                this.boneStates = (audiogram.BoneHearingLevels.Select(hl => hl.State.ToByte()).ToArray(), DescriptiveDataVersion.V1);
            }

            if (audiogram.ComfortableHearingLevels.Count > 0)
            {
                this.comfortableFrequencies = (audiogram.ComfortableHearingLevels.Select(hl => hl.Frequency).ToArray(), DescriptiveDataVersion.V1);
                this.comfortableHearingLevels = (audiogram.ComfortableHearingLevels.Select(hl => Convert.ToSingle(hl.Loudness)).ToArray(), DescriptiveDataVersion.V1);
                this.comfortableStates = (audiogram.ComfortableHearingLevels.Select(hl => hl.State.ToByte()).ToArray(), DescriptiveDataVersion.V1);
            }

            if (audiogram.UncomfortableHearingLevels.Count > 0)
            {
                this.uncomfortableFrequencies = (audiogram.UncomfortableHearingLevels.Select(hl => hl.Frequency).ToArray(), DescriptiveDataVersion.V1);
                this.uncomfortableHearingLevels = (audiogram.UncomfortableHearingLevels.Select(hl => Convert.ToSingle(hl.Loudness)).ToArray(), DescriptiveDataVersion.V1);
                this.uncomfortableStates = (audiogram.UncomfortableHearingLevels.Select(hl => hl.State.ToByte()).ToArray(), DescriptiveDataVersion.V1);
            }
        }

        /// <summary>
        /// Rebuilds a group from a parsed bag. The base class reads the shared header first.
        /// Identity and name are then read with GetPrimitive, while the twelve arrays use the
        /// optional getters and may end up null.
        /// </summary>
        private AudiogramDataGroup(DataBag source, IAsymmetricKeyStore verificationKeyStore)
            : base(source, DataGroupType.Audiogram, verificationKeyStore)
        {
            var identityItem = source.GetPrimitive<byte[]>(Keys.Identity);
            // Item2 is the stored version byte. It is cast back to DescriptiveDataVersion so that
            // each item keeps the version it was written with when it is written again.
            this.identity = (identityItem.Item1, (DescriptiveDataVersion)identityItem.Item2);
            var nameItem = source.GetPrimitive<string>(Keys.Name);
            this.name = (nameItem.Item1, (DescriptiveDataVersion)nameItem.Item2);

            // A bag written at V1 is read through GetOptionalArrayItemV1, which returns the
            // DataItem directly. Any other bag version takes the GetOptionalPrimitive path below.
            if (source.Version == (byte)DescriptiveDataVersion.V1)
            {
                this.airFrequencies = source.GetOptionalArrayItemV1<int>(Keys.AirFrequencies);
                this.airHearingLevels = source.GetOptionalArrayItemV1<float>(Keys.AirHearingLevels);
                this.airStates = source.GetOptionalArrayItemV1<byte>(Keys.AirStates);
                this.boneFrequencies = source.GetOptionalArrayItemV1<int>(Keys.BoneFrequencies);
                this.boneHearingLevels = source.GetOptionalArrayItemV1<float>(Keys.BoneHearingLevels);
                this.boneStates = source.GetOptionalArrayItemV1<byte>(Keys.BoneStates);
                this.comfortableFrequencies = source.GetOptionalArrayItemV1<int>(Keys.ComfortableFrequencies);
                this.comfortableHearingLevels = source.GetOptionalArrayItemV1<float>(Keys.ComfortableHearingLevels);
                this.comfortableStates = source.GetOptionalArrayItemV1<byte>(Keys.ComfortableStates);
                this.uncomfortableFrequencies = source.GetOptionalArrayItemV1<int>(Keys.UncomfortableFrequencies);
                this.uncomfortableHearingLevels = source.GetOptionalArrayItemV1<float>(Keys.UncomfortableHearingLevels);
                this.uncomfortableStates = source.GetOptionalArrayItemV1<byte>(Keys.UncomfortableStates);
            }
            else
            {
                // A missing key yields a nullable tuple without a value, which maps to a null
                // field. Otherwise the array and its version byte become a DataItem. The explicit
                // casts on both branches give the conditional expression the common type
                // DataItem<T>?.
                var airFrequencyItem = source.GetOptionalPrimitive<int[]>(Keys.AirFrequencies);
                this.airFrequencies = airFrequencyItem.HasValue ? (DataItem<int[]>)(airFrequencyItem.Value.Item1, (DescriptiveDataVersion)airFrequencyItem.Value.Item2) : (DataItem<int[]>?)null;
                var airHearingLevelItem = source.GetOptionalPrimitive<float[]>(Keys.AirHearingLevels);
                this.airHearingLevels = airHearingLevelItem.HasValue ? (DataItem<float[]>)(airHearingLevelItem.Value.Item1, (DescriptiveDataVersion)airHearingLevelItem.Value.Item2) : (DataItem<float[]>?)null;
                var airStateItem = source.GetOptionalPrimitive<byte[]>(Keys.AirStates);
                this.airStates = airStateItem.HasValue ? (DataItem<byte[]>)(airStateItem.Value.Item1, (DescriptiveDataVersion)airStateItem.Value.Item2) : (DataItem<byte[]>?)null;
                var boneFrequencyItem = source.GetOptionalPrimitive<int[]>(Keys.BoneFrequencies);
                this.boneFrequencies = boneFrequencyItem.HasValue ? (DataItem<int[]>)(boneFrequencyItem.Value.Item1, (DescriptiveDataVersion)boneFrequencyItem.Value.Item2) : (DataItem<int[]>?)null;
                var boneHearingLevelItem = source.GetOptionalPrimitive<float[]>(Keys.BoneHearingLevels);
                this.boneHearingLevels = boneHearingLevelItem.HasValue ? (DataItem<float[]>)(boneHearingLevelItem.Value.Item1, (DescriptiveDataVersion)boneHearingLevelItem.Value.Item2) : (DataItem<float[]>?)null;
                var boneStateItem = source.GetOptionalPrimitive<byte[]>(Keys.BoneStates);
                this.boneStates = boneStateItem.HasValue ? (DataItem<byte[]>)(boneStateItem.Value.Item1, (DescriptiveDataVersion)boneStateItem.Value.Item2) : (DataItem<byte[]>?)null;
                var comfortableFrequencyItem = source.GetOptionalPrimitive<int[]>(Keys.ComfortableFrequencies);
                this.comfortableFrequencies = comfortableFrequencyItem.HasValue ? (DataItem<int[]>)(comfortableFrequencyItem.Value.Item1, (DescriptiveDataVersion)comfortableFrequencyItem.Value.Item2) : (DataItem<int[]>?)null;
                var comfortableHearingLevelItem = source.GetOptionalPrimitive<float[]>(Keys.ComfortableHearingLevels);
                this.comfortableHearingLevels = comfortableHearingLevelItem.HasValue ? (DataItem<float[]>)(comfortableHearingLevelItem.Value.Item1, (DescriptiveDataVersion)comfortableHearingLevelItem.Value.Item2) : (DataItem<float[]>?)null;
                var comfortableStateItem = source.GetOptionalPrimitive<byte[]>(Keys.ComfortableStates);
                this.comfortableStates = comfortableStateItem.HasValue ? (DataItem<byte[]>)(comfortableStateItem.Value.Item1, (DescriptiveDataVersion)comfortableStateItem.Value.Item2) : (DataItem<byte[]>?)null;
                var uncomfortableFrequencyItem = source.GetOptionalPrimitive<int[]>(Keys.UncomfortableFrequencies);
                this.uncomfortableFrequencies = uncomfortableFrequencyItem.HasValue ? (DataItem<int[]>)(uncomfortableFrequencyItem.Value.Item1, (DescriptiveDataVersion)uncomfortableFrequencyItem.Value.Item2) : (DataItem<int[]>?)null;
                var uncomfortableHearingLevelItem = source.GetOptionalPrimitive<float[]>(Keys.UncomfortableHearingLevels);
                this.uncomfortableHearingLevels = uncomfortableHearingLevelItem.HasValue ? (DataItem<float[]>)(uncomfortableHearingLevelItem.Value.Item1, (DescriptiveDataVersion)uncomfortableHearingLevelItem.Value.Item2) : (DataItem<float[]>?)null;
                var uncomfortableStateItem = source.GetOptionalPrimitive<byte[]>(Keys.UncomfortableStates);
                this.uncomfortableStates = uncomfortableStateItem.HasValue ? (DataItem<byte[]>)(uncomfortableStateItem.Value.Item1, (DescriptiveDataVersion)uncomfortableStateItem.Value.Item2) : (DataItem<byte[]>?)null;
            }
        }

        /// <summary>
        /// Parses the image with a DataBagImageParser built on the same key store that is then
        /// given to the group, then reads the group from the resulting bag through the private
        /// constructor.
        /// </summary>
        public static AudiogramDataGroup CreateFromImage(byte[] image, IAsymmetricKeyStore verificationKeyStore)
        {
            var dataBagParser = new DataBagImageParser(verificationKeyStore);
            var dataBag = dataBagParser.Parse(image);

            return new AudiogramDataGroup(dataBag, verificationKeyStore);
        }


        /// <summary>
        /// Returns a new Guid built from the stored bytes on each access.
        /// </summary>
        public Guid Identity
        {
            get { return new Guid(this.identity.Value); }
        }

        /// <summary>
        /// Each list starts as an empty array and is filled only when its frequencies array is
        /// present. Presence is keyed on frequencies alone, so the levels and states arrays must be
        /// at least as long. Example: frequencies [500, 1000], levels [20f, 35f] and states [a, b]
        /// give HearingLevel(500, 20, a) and HearingLevel(1000, 35, b).
        /// </summary>
        public Audiogram CreateAudiogram()
        {
            HearingLevel[] airHearingLevels = new HearingLevel[0];
            HearingLevel[] boneHearingLevels = new HearingLevel[0];
            HearingLevel[] comfortableHearingLevels = new HearingLevel[0];
            HearingLevel[] uncomfortableHearingLevels = new HearingLevel[0];

            if (this.airFrequencies != null)
            {
                // The index i from Select pairs each frequency with the level and state at the
                // same position.
                airHearingLevels = this.airFrequencies.GetValue().Select((f, i) => new HearingLevel(f, (int)this.airHearingLevels.GetValue()[i], (HearingLevelState)this.airStates.GetValue()[i])).ToArray();
            }

            if (this.boneFrequencies != null)
            {
                boneHearingLevels = this.boneFrequencies.GetValue().Select((f, i) => new HearingLevel(f, (int)this.boneHearingLevels.GetValue()[i], (HearingLevelState)this.boneStates.GetValue()[i])).ToArray();
            }

            if (this.comfortableFrequencies != null)
            {
                comfortableHearingLevels = this.comfortableFrequencies.GetValue().Select((f, i) => new HearingLevel(f, (int)this.comfortableHearingLevels.GetValue()[i], (HearingLevelState)this.comfortableStates.GetValue()[i])).ToArray();
            }

            if (this.uncomfortableFrequencies != null)
            {
                uncomfortableHearingLevels = this.uncomfortableFrequencies.GetValue().Select((f, i) => new HearingLevel(f, (int)this.uncomfortableHearingLevels.GetValue()[i], (HearingLevelState)this.uncomfortableStates.GetValue()[i])).ToArray();
            }

            // Both timestamps come from the header held by the base class, and the Guid is rebuilt
            // from the same stored bytes that Identity uses.
            return new Audiogram(
                new Guid(this.identity.Value), 
                this.name.Value, 
                airHearingLevels, 
                boneHearingLevels, 
                comfortableHearingLevels, 
                uncomfortableHearingLevels, 
                this.CreateProductInformation(),
                this.CreationTimestamp.Value.ToDateTime(),
                this.ModificationTimestamp.Value.ToDateTime());
        }

        #region DataGroup overrides

        /// <summary>
        /// Declares the group itself as V2, while the items created from a live audiogram are
        /// tagged V1. The reading constructor compares the bag's version against V1 to choose the
        /// older array reader.
        /// </summary>
        protected override DescriptiveDataVersion Version
        {
            get { return DescriptiveDataVersion.V2; }
        }

        /// <summary>
        /// Starts from the bag built by the base class, then adds each item under its key from
        /// Keys. The reading constructor looks up the same keys, so both sides must use matching
        /// key values and types.
        /// </summary>
        protected override DataBag CreateDataBag()
        {
            var dataBag = base.CreateDataBag();

            dataBag.AddDataItem(Keys.Identity, this.identity);
            dataBag.AddDataItem(Keys.Name, this.name);
            // Optional fields may be null at this point and are passed to AddDataItem as they are.
            dataBag.AddDataItem(Keys.AirFrequencies, this.airFrequencies);
            dataBag.AddDataItem(Keys.AirHearingLevels, this.airHearingLevels);
            dataBag.AddDataItem(Keys.AirStates, this.airStates);
            dataBag.AddDataItem(Keys.BoneFrequencies, this.boneFrequencies);
            dataBag.AddDataItem(Keys.BoneHearingLevels, this.boneHearingLevels);
            dataBag.AddDataItem(Keys.BoneStates, this.boneStates);
            dataBag.AddDataItem(Keys.ComfortableFrequencies, this.comfortableFrequencies);
            dataBag.AddDataItem(Keys.ComfortableHearingLevels, this.comfortableHearingLevels);
            dataBag.AddDataItem(Keys.ComfortableStates, this.comfortableStates);
            dataBag.AddDataItem(Keys.UncomfortableFrequencies, this.uncomfortableFrequencies);
            dataBag.AddDataItem(Keys.UncomfortableHearingLevels, this.uncomfortableHearingLevels);
            dataBag.AddDataItem(Keys.UncomfortableStates, this.uncomfortableStates);

            return dataBag;
        }

        #endregion

        /// <summary>
        /// These numbers are the keys stored in the image. Changing one would stop existing images
        /// from being read back into the matching field.
        /// </summary>
        private static class Keys
        {
            public const ushort Identity = 0;
            public const ushort Name = 1;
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
    }
}
