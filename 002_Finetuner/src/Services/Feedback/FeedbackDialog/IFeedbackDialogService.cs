/*
 * Shows the feedback dialog, with a separate entry point for manually triggered display.
 */
using System.Threading.Tasks;

namespace Finetuner.Services.Feedback.FeedbackDialog
{
    public interface IFeedbackDialogService
    {
        Task ShowDialogAsync();
        Task ShowDialogManuallyAsync();
    }
}
