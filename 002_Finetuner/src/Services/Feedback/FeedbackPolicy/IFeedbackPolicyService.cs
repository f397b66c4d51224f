/*
 * Supplies the conditions that govern when the feedback dialog is displayed.
 */
using System.Collections.Generic;
using Finetuner.Services.Feedback.Models;

namespace Finetuner.Services.Feedback.FeedbackPolicy
{
    public interface IFeedbackPolicyService
    {
        IEnumerable<FeedbackCondition> GetDisplayDialogConditions();
    }
}
