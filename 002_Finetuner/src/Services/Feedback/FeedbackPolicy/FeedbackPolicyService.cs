/*
 * Defines the schedule for the automatic feedback dialog as an ordered list of thresholds: days
 * since first opening and number of app opens.
 */
using System.Collections.Generic;
using Welsarex.Core;

namespace Finetuner.Services.Feedback.FeedbackPolicy
{
    public class FeedbackCondition
    {
        public int DaysPassedCounter { get; }

        public int AppOpenedCounter { get; }

        public FeedbackCondition(int daysPassedCounter, int appOpenedCounter)
        {
            DaysPassedCounter = daysPassedCounter;
            AppOpenedCounter = appOpenedCounter;
        }
    }

    public class FeedbackPolicyService : Service, IFeedbackPolicyService
    {
        public IEnumerable<FeedbackCondition> GetDisplayDialogConditions()
        {
            // Order matters, because entry n applies after n automatic shows, so the dialog
            // appears automatically at most three times. A new list is built on each call.
            return new List<FeedbackCondition>
            {
                new FeedbackCondition(7, 20),
                new FeedbackCondition(175, 400),
                new FeedbackCondition(360, 1000),
            };
        }
    }
}
