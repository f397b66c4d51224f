/*
 * Opens the feedback popup either automatically or at the user's request, passing the matching
 * flag to the popup pusher. Each method finishes only when the pusher's task completes, and that
 * task waits on the popup's view model.
 */
using System;
using System.Threading.Tasks;
using Finetuner.Services.Feedback.FeedbackPopupPagePusher;
using Welsarex.Core;

namespace Finetuner.Services.Feedback.FeedbackDialog
{
    public class FeedbackDialogService : Service, IFeedbackDialogService
    {
        private IFeedbackPopupPagePusherService feedbackPopupPagePusher;
    
        public FeedbackDialogService(IFeedbackPopupPagePusherService feedbackPopupPagePusher)
        {
            // A null pusher fails at construction rather than at the first attempt to show the
            // dialog.
            this.feedbackPopupPagePusher = feedbackPopupPagePusher ?? throw new ArgumentNullException(nameof(feedbackPopupPagePusher));
        }

        public async Task ShowDialogAsync()
        {
            await feedbackPopupPagePusher.CreateAndPushFeedbackPopupPage(manuallyTriggered: false);
        }

        public async Task ShowDialogManuallyAsync()
        {
            await feedbackPopupPagePusher.CreateAndPushFeedbackPopupPage(manuallyTriggered: true);
        }
    }
}
