/*
 * Feedback ratings from negative through neutral to positive, with None as the zero default.
 */
namespace Finetuner.Services.Feedback.Models
{
    public enum FeedbackStatus
    {
        None,
        Negative,
        Neutral,
        Positive
    }
}
