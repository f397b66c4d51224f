using System;
using System.Collections.Generic;

namespace Welsarex.Asgard.Backend.Models.DTO.Goals
{
    public enum DataLoggingType
    {
        AverageUsagePerDayInHours,
        SpeechInNoiseAveragePerDayInHours,
        SpeechInQuietAveragePerDayInHours
    }

    /// <summary>
    /// Same numbering as the app's LevelOfAchivement, which is cast to it.
    /// </summary>
    public enum LevelOfAchivement
    {
        /// <summary>
        /// Cast by value: ZeroStar is 0 and each member adds one up to NineStars at 9, so
        /// reordering or inserting changes what stored levels mean.
        /// </summary>
        ZeroStar, OneStar, TwoStars, ThreeStars, FourStars, FiveStars, SixStars, SevenStars, EightStars, NineStars
    }

    public class Achievement
    {
        public LevelOfAchivement AchievementLevel { get; set; }
        public DateTime AchievementDate { get; set; }
    }

    public class DataLoggingGoal
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public DataLoggingType TargetDataType { get; set; }
        /// <summary>
        /// The target is in hours per day but the initial value is in minutes: a 2.5 h target
        /// matches 150 minutes.
        /// </summary>
        public double TargetAverageValueHoursPerDay { get; set; }
        public int InitialValueInMinutes { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime InitialValueUpdatedDate { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Starts empty, so a goal with no achievements has an empty list, not null.
        /// </summary>
        public List<Achievement> Achievements { get; set; } = new List<Achievement>();
    }

    public class UpdateAchievementsRequest
    {
        public Dictionary<long, LevelOfAchivement> AchievementLevels { get; set; }
    }

    public class UpdateInitialValuesRequest
    {
        /// <summary>
        /// Tuple element names exist only at compile time; JSON serializers commonly write them as
        /// Item1, Item2 and Item3.
        /// </summary>
        public List<(long goalId, int updatedTrailingValue, DateTime updatedProgressStart)> UpdatedValues { get; set; }
    }
}
