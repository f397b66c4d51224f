using Finetuner.Extensions.Goal;
using Finetuner.Models;
using Finetuner.Models.Goal;
using Finetuner.Resource;
using System;
using System.Globalization;

namespace Finetuner.ViewModels.Statistics.DeactivateGoal.Models
{
    /// <summary>
    /// A model that helps to differentiate among the active goals the one that are selected.
    /// </summary>
    public class SelectableGoal : BaseDataObject
    {
        private bool isSelected = false;

        public SelectableGoal(long goalId, DateTime creationDate, DataLoggingType goalType)
        {
            GoalId = goalId;
            // Title and the formatted date are computed once here, so a later change of culture or
            // language does not update them.
            Title = goalType.ToTranslatedName();
            GoalType = goalType;
            // AppResource.General_Started_Date_txt is a format string that takes the date as its
            // first placeholder, for example "{0}".
            DisplayedCreationDate = string.Format(
                AppResource.General_Started_Date_txt,
                creationDate.ToString((CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern)));
        }

        /// <summary>
        /// Translated title of the active goal.
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// Id of the corresponding <see cref="DataLoggingGoal"/> on that is mapped.
        /// </summary>
        public long GoalId { get; }

        /// <summary>
        /// Creation date on which the <see cref="DataLoggingGoal"/> went active.
        /// </summary>
        public string DisplayedCreationDate { get; }
        
        /// <summary>
        /// Availability of the goal to be marked for deactivation.
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            // SetObservableProperty notifies the bound checkbox, so toggling from the view model
            // updates the list row.
            set => SetObservableProperty(ref isSelected, value);
        }

        public DataLoggingType GoalType { get; }
    }
}
