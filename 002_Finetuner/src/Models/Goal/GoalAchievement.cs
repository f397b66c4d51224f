/*
 * Records which achievement level a goal reached and when.
 */
using System;

namespace Finetuner.Models.Goal
{
    public class GoalAchievement
    {
        public LevelOfAchivement AchievementLevel { get; set; }
        public DateTime AchievementDate { get; set; }
    }
}
