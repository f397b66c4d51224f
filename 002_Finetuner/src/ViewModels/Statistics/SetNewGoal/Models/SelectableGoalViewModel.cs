/*
 * Pairs a data-logging goal type with the title shown for it in the goal type picker.
 */
using Finetuner.Models.Goal;

namespace Finetuner.ViewModels.Statistics.SetNewGoal.Models
{
   public class SelectableGoalViewModel
   {
      public SelectableGoalViewModel(DataLoggingType targetedDataType, string title)
      {
         TargetedDataType = targetedDataType;
         Title = title;
      }

      public DataLoggingType TargetedDataType { get; }

      public string Title { get; }
   }
}
