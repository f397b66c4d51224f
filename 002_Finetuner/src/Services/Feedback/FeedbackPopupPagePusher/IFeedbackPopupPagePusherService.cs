/*
 * Builds and pushes the feedback popup page, given whether the user triggered it manually.
 */
using System.Threading.Tasks;

namespace Finetuner.Services.Feedback.FeedbackPopupPagePusher
{
    public interface IFeedbackPopupPagePusherService
    {
        Task CreateAndPushFeedbackPopupPage(bool manuallyTriggered);
    }
}
