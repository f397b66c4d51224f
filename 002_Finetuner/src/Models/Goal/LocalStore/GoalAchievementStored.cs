/*
 * Storage-side counterpart of GoalAchievement with identical fields.
 */
using System;

namespace Finetuner.Models.Goal.LocalStore
{
    public class GoalAchievementStored
    {
        public LevelOfAchivement AchievementLevel { get; set; }
        public DateTime AchievementDate { get; set; }
    }
}
