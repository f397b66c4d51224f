/*
 * Holds an audiogram as immutable data: an identity, a name, an aided flag, and four measurement
 * groups (air, bone, comfortable, uncomfortable). Each group is kept as three parallel arrays of
 * frequencies, hearing levels and per-point states. Data comes in either through the public
 * constructor, which snapshots caller sequences into arrays, or through the internal constructor,
 * which reads a V1 SerializableDataBag after the base classes have checked its type and read the
 * block-root header. CreateSerializableDataBag writes the same fields back under the same keys.
 * The arrays are exposed to callers only as IReadOnlyList properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Processors.DescriptiveData;
using Dradedor.SignalProcessing.Asp2.ParameterSets;

namespace Dradedor.Core.Hardware.Processors.Opus4.DescriptiveData
{
    public class AudiogramDescriptiveData : BlockRootDescriptiveData
    {
        public readonly Guid Identity;
        public readonly string Name;
        public readonly bool Aided;

        /// <summary>
        /// The three arrays of each group are meant to be read index by index together. Nothing in
        /// this class checks that they have equal lengths, so that consistency is up to whoever
        /// supplies the data.
        /// </summary>
        private readonly int[] airFrequencies;
        private readonly float[] airHearingLevels;
        private readonly AudiogramHearingLevelState[] airStates;
        private readonly int[] boneFrequencies;
        private readonly float[] boneHearingLevels;
        private readonly AudiogramHearingLevelState[] boneStates;
        private readonly int[] comfortableFrequencies;
        private readonly float[] comfortableHearingLevels;
        private readonly AudiogramHearingLevelState[] comfortableStates;
        private readonly int[] uncomfortableFrequencies;
        private readonly float[] uncomfortableHearingLevels;
        private readonly AudiogramHearingLevelState[] uncomfortableStates;

        /// <summary>
        /// The data type and version are fixed to Audiogram and V1. The internal id passed down by
        /// BlockRootDescriptiveData is 0.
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
            IEnumerable<int> airFrequencies, 
            IEnumerable<float> airHearingLevels,
            IEnumerable<AudiogramHearingLevelState> airStates, 
            IEnumerable<int> boneFrequencies, 
            IEnumerable<float> boneHearingLevels,
            IEnumerable<AudiogramHearingLevelState> boneStates, 
            IEnumerable<int> comfortableFrequencies, 
            IEnumerable<float> comfortableHearingLevels,
            IEnumerable<AudiogramHearingLevelState> comfortableStates, 
            IEnumerable<int> uncomfortableFrequencies, 
            IEnumerable<float> uncomfortableHearingLevels,
            IEnumerable<AudiogramHearingLevelState> uncomfortableStates) 
            : base(DescriptiveDataType.Audiogram, DescriptiveDataVersion.V1,softwareProduct, softwareVersion, 
                   creationTimestamp, modificationTimestamp, hardwareProduct, hardwareVersion, hardwareSerialNumber)
        {
            Identity = identity;
            Name = name;
            Aided = aided;
            // ToArray takes a copy of each sequence at construction time, so later changes to a
            // caller's list do not reach this object. A null sequence stays null instead of
            // becoming an empty array.
            this.airFrequencies = airFrequencies?.ToArray();
            this.airHearingLevels = airHearingLevels?.ToArray();
            this.airStates = airStates?.ToArray();
            this.boneFrequencies = boneFrequencies?.ToArray();
            this.boneHearingLevels = boneHearingLevels?.ToArray();
            this.boneStates = boneStates?.ToArray();
            this.comfortableFrequencies = comfortableFrequencies?.ToArray();
            this.comfortableHearingLevels = comfortableHearingLevels?.ToArray();
            this.comfortableStates = comfortableStates?.ToArray();
            this.uncomfortableFrequencies = uncomfortableFrequencies?.ToArray();
            this.uncomfortableHearingLevels = uncomfortableHearingLevels?.ToArray();
            this.uncomfortableStates = uncomfortableStates?.ToArray();
        }

        /// <summary>
        /// The base constructors throw on a null bag, on a TypeId other than Audiogram, or on a
        /// non-V1 version before any field here is read. The V1 check below covers the same version
        /// rule for this class's keys.
        /// </summary>
        internal AudiogramDescriptiveData(SerializableDataBag source) : base(source, DescriptiveDataType.Audiogram)
        {
            if (source.Version == (short)DescriptiveDataVersion.V1)
            {
                source.CopyPrimitive(Keys.Identity, ref Identity);
                source.CopyPrimitive(Keys.Name, ref Name);
                source.CopyPrimitive(Keys.Aided, ref Aided);
                // Array fields are filled by the same CopyPrimitive call as the scalar fields,
                // passed by ref into the readonly arrays that back the public lists.
                source.CopyPrimitive(Keys.AirFrequencies, ref airFrequencies);
                source.CopyPrimitive(Keys.AirHearingLevels, ref airHearingLevels);
                source.CopyPrimitive(Keys.AirStates, ref airStates);
                source.CopyPrimitive(Keys.BoneFrequencies, ref boneFrequencies);
                source.CopyPrimitive(Keys.BoneHearingLevels, ref boneHearingLevels);
                source.CopyPrimitive(Keys.BoneStates, ref boneStates);
                source.CopyPrimitive(Keys.ComfortableFrequencies, ref comfortableFrequencies);
                source.CopyPrimitive(Keys.ComfortableHearingLevels, ref comfortableHearingLevels);
                source.CopyPrimitive(Keys.ComfortableStates, ref comfortableStates);
                source.CopyPrimitive(Keys.UncomfortableFrequencies, ref uncomfortableFrequencies);
                source.CopyPrimitive(Keys.UncomfortableHearingLevels, ref uncomfortableHearingLevels);
                source.CopyPrimitive(Keys.UncomfortableStates, ref uncomfortableStates);
            }
            else
            {
                throw new NotSupportedException($"Descriptive data version not supported.");
            }
        }

        /// <summary>
        /// These properties return the backing arrays themselves as IReadOnlyList, not copies. A
        /// field left null by either constructor comes back as null, not as an empty list.
        /// </summary>
        public IReadOnlyList<int> AirFrequencies => airFrequencies;
        public IReadOnlyList<float> AirHearingLevels => airHearingLevels;
        public IReadOnlyList<AudiogramHearingLevelState> AirStates => airStates;
        public IReadOnlyList<int> BoneFrequencies => boneFrequencies;
        public IReadOnlyList<float> BoneHearingLevels => boneHearingLevels;
        public IReadOnlyList<AudiogramHearingLevelState> BoneStates => boneStates;
        public IReadOnlyList<int> ComfortableFrequencies => comfortableFrequencies;
        public IReadOnlyList<float> ComfortableHearingLevels => comfortableHearingLevels;
        public IReadOnlyList<AudiogramHearingLevelState> ComfortableStates => comfortableStates;
        public IReadOnlyList<int> UncomfortableFrequencies => uncomfortableFrequencies;
        public IReadOnlyList<float> UncomfortableHearingLevels => uncomfortableHearingLevels;
        public IReadOnlyList<AudiogramHearingLevelState> UncomfortableStates => uncomfortableStates;

        /// <summary>
        /// Appends the audiogram fields to the bag built by the base classes, which already carries
        /// the type, internal id, version and header keys. Serialize then turns the combined bag
        /// into bytes.
        /// </summary>
        internal override SerializableDataBag CreateSerializableDataBag()
        {
            var bag = base.CreateSerializableDataBag();
            bag.AddPrimitive(Keys.Identity, Identity);
            // Name is the only field written with an extra argument, 50, alongside its value.
            bag.AddPrimitive(Keys.Name, Name, 50);
            bag.AddPrimitive(Keys.Aided, Aided);
            // Each array is passed together with its element type. An array left null by the
            // public constructor is handed on as null.
            bag.AddPrimitive(Keys.AirFrequencies, airFrequencies, typeof(int));
            bag.AddPrimitive(Keys.AirHearingLevels, airHearingLevels, typeof(float));
            bag.AddPrimitive(Keys.AirStates, airStates, typeof(AudiogramHearingLevelState));
            bag.AddPrimitive(Keys.BoneFrequencies, boneFrequencies, typeof(int));
            bag.AddPrimitive(Keys.BoneHearingLevels, boneHearingLevels, typeof(float));
            bag.AddPrimitive(Keys.BoneStates, boneStates, typeof(AudiogramHearingLevelState));
            bag.AddPrimitive(Keys.ComfortableFrequencies, comfortableFrequencies, typeof(int));
            bag.AddPrimitive(Keys.ComfortableHearingLevels, comfortableHearingLevels, typeof(float));
            bag.AddPrimitive(Keys.ComfortableStates, comfortableStates, typeof(AudiogramHearingLevelState));
            bag.AddPrimitive(Keys.UncomfortableFrequencies, uncomfortableFrequencies, typeof(int));
            bag.AddPrimitive(Keys.UncomfortableHearingLevels, uncomfortableHearingLevels, typeof(float));
            bag.AddPrimitive(Keys.UncomfortableStates, uncomfortableStates, typeof(AudiogramHearingLevelState));

            return bag;
        }

        /// <summary>
        /// Key numbers 0 to 14 tie each field to its slot in serialized data and must match between
        /// the reading constructor and CreateSerializableDataBag. They cannot clash with the
        /// block-root keys, which are 10001 to 10007.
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
    }
}
