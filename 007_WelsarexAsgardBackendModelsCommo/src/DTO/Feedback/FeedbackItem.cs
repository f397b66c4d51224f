using System;

namespace Welsarex.Asgard.Backend.Models.DTO.Feedback
{
    /// <summary>
    /// None is the default value (0), so an unset status reads as None, not as a rating.
    /// </summary>
    public enum FeedbackStatus
    {
        None,
        Negative,
        Neutral,
        Positive
    }

    public class FeedbackItem
    {
        public long UserId { get; set; }
        public string FeedbackText { get; set; }
        public FeedbackStatus FeedbackStatus { get; set; }
        public bool RequiresResponse { get; set; }
        public DateTime Timestamp { get; set; }
    }
}
