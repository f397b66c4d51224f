/*
 * Summarises one goal for the history list from its type, target and achievements. The constructor
 * finds the highest achievement level and the first achievement with that level, and builds the
 * display date from it. The date uses the current culture's short date pattern, in a started text
 * when that level is None and an achieved text otherwise.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Finetuner.Extensions.Goal;
using Finetuner.Models.Goal;

namespace Finetuner.ViewModels.Statistics.History
{
   public class GoalHistoryModel
   {
      public string DisplayGoalType { get; }

      public string DisplayDate { get; }

      public LevelOfAchivement AchievementLevel { get; }

      public IEnumerable<GoalAchievement> Achievements { get; }

      public double TargetGoalValue { get; }

      public DataLoggingType GoalType { get; }

      public string AutomationId { get; }

      public bool IsGoalCurrent { get; } = false;

      public bool IsAchieved { get; } = false;

      public GoalHistoryModel(DataLoggingType goalType, double targetGoalValue, IEnumerable<GoalAchievement> achievements, bool isGoalCurrent, string automationId = "")
      {
         Achievements = achievements;
         {
               // Max compares levels by their underlying enum values and throws on an empty
               // sequence, so at least one achievement must be passed.
               LevelOfAchivement goalHighestAchievementLevel = achievements.Max(achievement => achievement.AchievementLevel);
               // Several achievements may share the top level; the first one in sequence order
               // supplies both the date and the level.
               GoalAchievement goalAchievement = achievements.FirstOrDefault(achievement => achievement.AchievementLevel == goalHighestAchievementLevel);
               bool isGoalNotAchieved = goalHighestAchievementLevel == LevelOfAchivement.None;
               string displayDate = isGoalNotAchieved
                  ? string.Format(Resource.AppResource.General_Started_Date_txt, goalAchievement.AchievementDate.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern))
                  : string.Format(Resource.AppResource.General_Achieved_Date_txt, goalAchievement.AchievementDate.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern));

               this.DisplayGoalType = goalType.ToTranslatedName();
               this.GoalType = goalType;
               this.TargetGoalValue = targetGoalValue;
               this.DisplayDate = displayDate;
               this.IsGoalCurrent = isGoalCurrent;
               this.AutomationId = automationId;
               this.IsAchieved = !isGoalNotAchieved;
               this.AchievementLevel = goalAchievement.AchievementLevel;
         }
      }
   }
}
