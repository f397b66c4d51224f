using System;
using System.Collections.Generic;

namespace Dradedor.Core.Fitting.Contracts.Audiograms
{
    /// <summary>
    /// Describes a single audiogram for a patient.
    /// </summary>
    public class Audiogram
    {
        /// <summary>
        /// Assigns a fresh random identity, so two audiograms built from identical data through
        /// this overload never share an identity.
        /// </summary>
        public Audiogram(string name,
            IReadOnlyCollection<HearingLevel> airHearingLevels,
            IReadOnlyCollection<HearingLevel> boneHearingLevels,
            IReadOnlyCollection<HearingLevel> comfortableHearingLevels,
            IReadOnlyCollection<HearingLevel> uncomfortableHearingLevels,
            ProductInformation lastModifiedBy,
            DateTime creationTime,
            DateTime lastModificationTime)
            : this(Guid.NewGuid(), name, airHearingLevels, boneHearingLevels, comfortableHearingLevels,
                  uncomfortableHearingLevels, lastModifiedBy, creationTime, lastModificationTime)
        {
        }

        /// <summary>
        /// Use this overload to rebuild an existing audiogram so that its identity is kept. No
        /// argument is checked: nulls and empty collections are stored as given.
        /// </summary>
        public Audiogram(Guid identity,
            string name,
            IReadOnlyCollection<HearingLevel> airHearingLevels,
            IReadOnlyCollection<HearingLevel> boneHearingLevels,
            IReadOnlyCollection<HearingLevel> comfortableHearingLevels,
            IReadOnlyCollection<HearingLevel> uncomfortableHearingLevels,
            ProductInformation lastModifiedBy,
            DateTime creationTime,
            DateTime lastModificationTime)
        {
            Identity = identity;
            Name = name;
            // The collections are stored by reference, so a caller that keeps a mutable list
            // behind the read-only interface can still change what this audiogram reports.
            AirHearingLevels = airHearingLevels;
            BoneHearingLevels = boneHearingLevels;
            ComfortableHearingLevels = comfortableHearingLevels;
            UncomfortableHearingLevels = uncomfortableHearingLevels;
            LastModifiedBy = lastModifiedBy;
            // Neither time is compared with the other, so a modification time earlier than the
            // creation time is accepted.
            CreationTime = creationTime;
            LastModificationTime = lastModificationTime;
        }

        /// <summary>
        /// Globally unique identity. No two audiograms have the same identity.
        /// </summary>
        public Guid Identity { get; }

        /// <summary>
        /// User specified name of the audiogram.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Effective hearing levels of the right ear when tester earphone was used.
        /// </summary>
        public IReadOnlyCollection<HearingLevel> AirHearingLevels { get; }

        /// <summary>
        /// Effective hearing levels of the right ear when bone vibrator was used.
        /// </summary>
        public IReadOnlyCollection<HearingLevel> BoneHearingLevels { get; }

        /// <summary>
        /// Hearing levels where the sound was comfortable and responsively understandable.
        /// </summary>
        public IReadOnlyCollection<HearingLevel> ComfortableHearingLevels { get; }

        /// <summary>
        /// Hearing levels where the sound was uncomfortable.
        /// </summary>
        public IReadOnlyCollection<HearingLevel> UncomfortableHearingLevels { get; }

        /// <summary>
        /// Product information about the software that last modified this audiogram.
        /// </summary>
        public ProductInformation LastModifiedBy { get; }

        /// <summary>
        /// Origin time of audiogram creation.
        /// </summary>
        public DateTime CreationTime { get; }

        /// <summary>
        /// Origin time of the latest modification for the audiogram.
        /// </summary>
        public DateTime LastModificationTime { get; }
    }
}
