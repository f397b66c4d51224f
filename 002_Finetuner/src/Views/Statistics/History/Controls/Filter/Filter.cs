/*
 * Holds an immutable set of history filter criteria: an optional UTC date range and an optional
 * achieved-goals flag, set once through the constructor.
 */
namespace Finetuner.Views.Statistics.History.Controls.Filter
{
    using System;

    /// <summary>
    /// Wrapper class of all filter components
    /// </summary>
    public class Filter
    {
        public DateTime? UtcFrom { get; }

        public DateTime? UtcTo { get; }

        public bool? ShowAchievedGoals { get; }

        /// <summary>
        /// Every parameter defaults to null, so new Filter() leaves all three properties null.
        /// </summary>
        public Filter(
            DateTime? utcFrom = null,
            DateTime? utcTo = null,
            bool? showAchievedGoals = null)
        {
            this.UtcFrom = utcFrom;
            this.UtcTo = utcTo;
            this.ShowAchievedGoals = showAchievedGoals;
        }
    }
}
