/*
 * Holds the active goal shown on the statistics page: the user, the goal type, target and current
 * hours per day, and the achievement level. The constructor also derives the two display texts
 * once. The title is picked by goal type. The description rounds the target through a converter
 * with a 0.5 step and then chooses a singular or plural resource text.
 */
using Finetuner.Converters;
using Finetuner.Models;
using Finetuner.Models.Goal;

namespace Finetuner.ViewModels.Statistics.Models
{
   public class GoalProgressViewModel : BaseDataObject
   {
      #region Constructor

      public GoalProgressViewModel(string userName,
                                   DataLoggingType targetDataType,
                                   double targetAverageValueHoursPerDay,
                                   double currentAverageUsageInHours,
                                   LevelOfAchivement achievementLevel)
      {
         UserName = userName;
         TargetDataType = targetDataType;
         TargetAverageValueHoursPerDay = targetAverageValueHoursPerDay;
         CurrentAverageUsageInHours = currentAverageUsageInHours;
         AchievementLevel = achievementLevel;
         // Both texts are computed only here and the properties have no setters, so a different
         // goal needs a new instance.
         Title = GetGoalTitle(targetDataType);
         GoalDescription = GetGoalDescription(targetAverageValueHoursPerDay, targetDataType);
      }

      #endregion

      #region Properties

      /// <summary>
      ///   Gets the fullname of the user which the goal belongs to.
      /// </summary>
      public string UserName { get; }

      /// <summary>
      ///   Gets the type of the logged data the goal is for
      /// </summary>
      public DataLoggingType TargetDataType { get; }

      public string Title { get; }

      /// <summary>
      /// Maps each of the three known types to its title resource; any other value gives an empty
      /// title.
      /// </summary>
      private string GetGoalTitle(DataLoggingType targetDataType)
      {
         switch (targetDataType)
         {
            case DataLoggingType.AverageUsagePerDayInHours:
               return Resource.AppResource.StatisticsPage_Goal_Active_ProcessorUsage_title;
            case DataLoggingType.SpeechInNoiseAveragePerDayInHours:
               return Resource.AppResource.StatisticsPage_Goal_Active_SpeechInNoise_title;
            case DataLoggingType.SpeechInQuietAveragePerDayInHours:
               return Resource.AppResource.StatisticsPage_Goal_Active_SpeechInQuiet_title;
            default:
               return string.Empty;
         }
      }

      /// <summary>
      ///   Gets the targeted hours per day value the user should achieve as average
      /// </summary>
      public double TargetAverageValueHoursPerDay { get; }

      /// <summary>
      ///   Gets the current average usage in hours per day the user currently consumes
      /// </summary>
      public double CurrentAverageUsageInHours { get; }

      /// <summary>
      ///   Gets the current achievement level the user reached
      /// </summary>
      public LevelOfAchivement AchievementLevel { get; }


      public string GoalDescription { get; }

      private string GetGoalDescription(double targetAverageValueHoursPerDay, DataLoggingType targetDataType)
      {
         // The converter is called directly rather than through a binding, so the target is
         // rounded with StepValue 0.5 before being shown; Convert returns object, hence the cast.
         var converter = new DoubleToRoundedWithStepDoubleConverter {StepValue = 0.5};
         double value = (double)converter.Convert(targetAverageValueHoursPerDay, null, null, System.Globalization.CultureInfo.CurrentCulture);

         // Open range: a rounded value of 1.0 uses the singular text, which takes no number, while
         // 0.5 or 1.5 fall outside it and take the plural format, just as a rounded 4 fills the
         // plural text with 4.
         bool isSingular = value > 0.5 && value < 1.5;
         switch (targetDataType)
         {
            case DataLoggingType.AverageUsagePerDayInHours:
               return isSingular ? Resource.AppResource.StatisticsPage_Goal_Active_AverageUsage_Hour_txt : string.Format(Resource.AppResource.StatisticsPage_Goal_Active_AverageUsage_Hours_txt, value);
            case DataLoggingType.SpeechInNoiseAveragePerDayInHours:
               return isSingular ? Resource.AppResource.StatisticsPage_Goal_Active_SpeechInNoise_Hour_txt : string.Format(Resource.AppResource.StatisticsPage_Goal_Active_SpeechInNoise_Hours_txt, value);
            case DataLoggingType.SpeechInQuietAveragePerDayInHours:
               return isSingular ? Resource.AppResource.StatisticsPage_Goal_Active_SpeechInQuiet_Hour_txt : string.Format(Resource.AppResource.StatisticsPage_Goal_Active_SpeechInQuiet_Hours_txt, value);
            // Types outside the three cases get an empty description.
            default:
               return string.Empty;
         }
      }

      #endregion
   }
}
