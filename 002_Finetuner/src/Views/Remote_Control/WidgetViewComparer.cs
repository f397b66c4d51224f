/*
 * Sorts items by the position of their automation id in an id list copied at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Finetuner.Views.Remote_Control
{
    public class WidgetViewComparer<T> : IComparer<T>
    {
        private readonly IList<String> orderedVisibleAutomationIds;
        private readonly Func<T, String> automationIdSelector;


        public WidgetViewComparer(IEnumerable<String> orderedVisibleAutomationIds, Func<T, String> automationIdSelector)
        {
            this.orderedVisibleAutomationIds = orderedVisibleAutomationIds.ToList();
            this.automationIdSelector = automationIdSelector;
        }


        public Int32 Compare(T x, T y)
        {
            if (x == null && y == null) return 0;
            // Null items sort before any non-null item.
            if (x == null) return -1;
            if (y == null) return 1;

            Int32 indexOfX = this.orderedVisibleAutomationIds.IndexOf(this.automationIdSelector(x));
            Int32 indexOfY = this.orderedVisibleAutomationIds.IndexOf(this.automationIdSelector(y));

            // Ids absent from the list get -1 and sort first; e.g. indices 3 and 1 return 2,
            // placing x after y.
            return indexOfX - indexOfY;
        }
    }
}
