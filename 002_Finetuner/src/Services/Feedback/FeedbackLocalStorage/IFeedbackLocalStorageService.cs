/*
 * Reads and writes the feedback model locally; ReadAsync returns an Optional wrapper, and
 * ClearFeedback removes the stored feedback synchronously.
 */
using System.Threading.Tasks;
using Dradedor.Core.Utility.Common;
using Finetuner.Services.Feedback.Models;

namespace Finetuner.Services.Feedback.FeedbackLocalStorage
{
    public interface IFeedbackLocalStorageService
    {
        Task<Optional<FeedbackModel>> ReadAsync();
        Task WriteAsync(FeedbackModel feedback);
        void ClearFeedback();
    }
}
