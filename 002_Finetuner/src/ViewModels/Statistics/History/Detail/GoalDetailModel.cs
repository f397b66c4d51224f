/*
 * Holds one achievement of a goal ready for display: the constructor formats the date with the
 * current culture's long date pattern and turns the level into its translated name, keeping the
 * raw level alongside.
 */
using System;
using System.Globalization;
using Finetuner.Extensions.Goal;
using Finetuner.Models.Goal;

namespace Finetuner.ViewModels.Statistics.History.Detail
{
   public class GoalDetailModel
   {
      public GoalDetailModel(DateTime achievementDate, LevelOfAchivement achivementLevel)
      {
         DisplayAchievedDate = achievementDate.ToString(CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern);
         DisplayLevel = achivementLevel.ToMainLevelTranslatedName();
         AchievementLevel = achivementLevel;
      }

      public string DisplayAchievedDate { get; }

      /// <summary>
      /// Gets the achievement level displayed as a string
      /// </summary>
      public string DisplayLevel { get; }

      public LevelOfAchivement AchievementLevel { get; }
   }
}
