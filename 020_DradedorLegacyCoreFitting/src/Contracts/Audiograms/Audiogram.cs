using System;
using System.Collections.Generic;

namespace Dradedor.Legacy.Core.Fitting.Contracts.Audiograms
{
    /// <summary>
    /// Represents an audiogram.
    /// </summary>
    public class Audiogram
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Audiogram"/> class.
        /// </summary>
        /// <param name="name">The name of the audiogram.</param>
        /// <param name="comparingAudiogramIdentity">The comparing audiogram identity.</param>
        /// <param name="lastModifiedBy">The last modification information.</param>
        /// <param name="creationTime">The creation time.</param>
        /// <param name="lastModificationTime">The last modification time.</param>
        public Audiogram(
            string name,
            bool canBeUsedForFitting,
            bool isAided,
            IReadOnlyCollection<HearingLevel> airHearingLevels,
            IReadOnlyCollection<HearingLevel> boneHearingLevels,
            IReadOnlyCollection<HearingLevel> comfortableHearingLevels,
            IReadOnlyCollection<HearingLevel> uncomfortableHearingLevels,
            Guid comparingAudiogramIdentity,
            ProductInformation lastModifiedBy,
            DateTime creationTime,
            DateTime lastModificationTime)
            : this(
                Guid.NewGuid(), // Can generate new identity here, because the constructor is used only while creating a new audiogram, not reading/loading an audiogram from the database.
                name,
                canBeUsedForFitting,
                isAided,
                airHearingLevels, 
                boneHearingLevels,
                comfortableHearingLevels,
                uncomfortableHearingLevels,
                comparingAudiogramIdentity,
                lastModifiedBy,
                creationTime,
                lastModificationTime)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Audiogram"/> class.
        /// </summary>
        /// <param name="identity">The identity of the audiogram.</param>
        /// <param name="name">The name of the audiogram.</param>
        /// <param name="comparingAudiogramIdentity">The comparing audiogram identity.</param>
        /// <param name="lastModifiedBy">The last modification information.</param>
        /// <param name="creationTime">The creation time.</param>
        /// <param name="lastModificationTime">The last modification time.</param>
        public Audiogram(
            Guid identity,
            string name,
            bool canBeUsedForFitting,
            bool isAided,
            IReadOnlyCollection<HearingLevel> airHearingLevels,
            IReadOnlyCollection<HearingLevel> boneHearingLevels,
            IReadOnlyCollection<HearingLevel> comfortableHearingLevels,
            IReadOnlyCollection<HearingLevel> uncomfortableHearingLevels,
            Guid comparingAudiogramIdentity,
            ProductInformation lastModifiedBy,
            DateTime creationTime,
            DateTime lastModificationTime)
        {
            // Nothing is checked or copied; the level collections are kept as given, so a null
            // collection stays null.
            Identity = identity;
            Name = name;
            CanBeUsedForFitting = canBeUsedForFitting;
            IsAided = isAided;
            AirHearingLevels = airHearingLevels;
            BoneHearingLevels = boneHearingLevels;
            ComfortableHearingLevels = comfortableHearingLevels;
            UncomfortableHearingLevels = uncomfortableHearingLevels;
            ComparingAudiogramIdentity = comparingAudiogramIdentity;
            LastModifiedBy = lastModifiedBy;
            CreationTime = creationTime;
            LastModificationTime = lastModificationTime;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Audiogram"/> class.
        /// </summary>
        /// <param name="identity">The identity of the audiogram.</param>
        public Audiogram(Guid identity)
        {
            // Only the identity is set; the name, the collections and the times keep their default
            // values, and the two flags are false.
            Identity = identity;
        }

        /// <summary>
        /// Gets the identity of the audiogram.
        /// </summary>
        public Guid Identity { get; }

        /// <summary>
        /// Gets the name of the audiogram.
        /// </summary>
        public string Name { get; }
        
        public bool CanBeUsedForFitting { get; }

        public bool IsAided { get; }

        public IReadOnlyCollection<HearingLevel> AirHearingLevels { get; }

        public IReadOnlyCollection<HearingLevel> BoneHearingLevels { get; }

        public IReadOnlyCollection<HearingLevel> ComfortableHearingLevels { get; }

        public IReadOnlyCollection<HearingLevel> UncomfortableHearingLevels { get; }

        /// <summary>
        /// Gets the identity of an audiogram used for comparing
        /// </summary>
        public Guid ComparingAudiogramIdentity { get; }
        /// <summary>
        /// Gets the last modification information.
        /// </summary>
        public ProductInformation LastModifiedBy { get; }

        /// <summary>
        /// Gets the creation time.
        /// </summary>
        public DateTime CreationTime { get; }

        /// <summary>
        /// Gets the last modification time.
        /// </summary>
        public DateTime LastModificationTime { get; }
    }
}
