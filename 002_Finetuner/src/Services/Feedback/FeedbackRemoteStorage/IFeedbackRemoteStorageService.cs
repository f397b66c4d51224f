/*
 * Sends a feedback model to remote storage; the cancellation token is optional and defaults to
 * CancellationToken.None.
 */
using System.Threading;
using System.Threading.Tasks;
using Finetuner.Services.Feedback.Models;

namespace Finetuner.Services.Feedback.FeedbackRemoteStorage
{
    public interface IFeedbackRemoteStorageService
    {
        Task SendFeedback(FeedbackModel feedback, CancellationToken cancellationToken = default);
    }
}
