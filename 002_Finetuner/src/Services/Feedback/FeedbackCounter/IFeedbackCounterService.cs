/*
 * Counts app openings and automatic feedback dialog displays, can hide the dialog permanently, and
 * decides whether to show it.
 */
namespace Finetuner.Services.Feedback.FeedbackCounter
{
    public interface IFeedbackCounterService
    {
        void IncreaseAppOpenedCounter();
        void IncreaseFeedbackDialogWasAutomaticallyShownCounter();
        void PermanentlyHideFeedbackDialog();
        bool ShouldShowFeedbackDialog();
    }
}
