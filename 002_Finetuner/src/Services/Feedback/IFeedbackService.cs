/*
 * Checks the feedback display conditions and shows the dialog if they hold.
 */
using System.Threading.Tasks;

namespace Finetuner.Services.Feedback
{
    public interface IFeedbackService
    {
        Task ShowFeedbackDialogIfConditionsAreMet();
    }
}
