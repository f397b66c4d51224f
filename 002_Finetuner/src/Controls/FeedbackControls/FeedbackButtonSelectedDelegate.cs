/*
 * Callback signature that receives the FeedbackStatus chosen with a feedback button.
 */
using Finetuner.Services.Feedback.Models;

namespace Finetuner.Controls.FeedbackControls
{
    public delegate void FeedbackButtonSelectedDelegate(FeedbackStatus status);
}
