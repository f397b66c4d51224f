/*
 * Shows the feedback dialog only when the counter service says it should be shown. Both
 * collaborators are required, so passing null for either makes construction fail with
 * ArgumentNullException.
 */
using Welsarex.Core;
using System;
using System.Threading.Tasks;

namespace Finetuner.Services.Feedback
{
    public class FeedbackService : Service, IFeedbackService
    {
        private readonly FeedbackDialog.IFeedbackDialogService feedbackDialogService;
        private readonly FeedbackCounter.IFeedbackCounterService feedbackCounterService;

        public FeedbackService(FeedbackDialog.IFeedbackDialogService feedbackDialogService,
            FeedbackCounter.IFeedbackCounterService feedbackCounterService)
        {
            this.feedbackDialogService = feedbackDialogService ?? throw new ArgumentNullException(nameof(feedbackDialogService));
            this.feedbackCounterService = feedbackCounterService ?? throw new ArgumentNullException(nameof(feedbackCounterService));
        }

        public async Task ShowFeedbackDialogIfConditionsAreMet()
        {
            // The counter alone decides. When it says no, the method completes without touching
            // the dialog service.
            if (!feedbackCounterService.ShouldShowFeedbackDialog()) return;
            await feedbackDialogService.ShowDialogAsync();
        }
    }
}
