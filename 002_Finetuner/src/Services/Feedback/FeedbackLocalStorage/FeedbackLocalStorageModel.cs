/*
 * Serializable copy of a feedback entry's status, text and reply flag, converted to and from
 * FeedbackModel so the local storage service can keep the entry as JSON.
 */
using System.Collections.Generic;
using Finetuner.Services.Feedback.Models;

namespace Finetuner.Services.Feedback.FeedbackLocalStorage
{
    public class FeedbackLocalStorageModel
    {
        public FeedbackStatus SelectedFeedbackStatus { get; set; }

        public string Text { get; set; }

        public bool ReceiveReply { get; set; }

        /// <summary>
        /// Copies the three fields one by one, so a null feedbackModel throws
        /// NullReferenceException on the first property read.
        /// </summary>
        public static FeedbackLocalStorageModel FromFeedbackModel(FeedbackModel feedbackModel)
        {
            return new FeedbackLocalStorageModel
            {
                SelectedFeedbackStatus = feedbackModel.SelectedFeedbackStatus,
                Text = feedbackModel.Text,
                ReceiveReply = feedbackModel.ReceiveReply,
            };
        }

        public FeedbackModel ToFeedbackModel()
        {
            // Builds a new FeedbackModel from the stored values through its three-argument
            // constructor.
            return new FeedbackModel(SelectedFeedbackStatus, Text, ReceiveReply);
        }

        public override bool Equals(object obj)
        {
            var feedbackModel = obj as FeedbackModel;
            return feedbackModel != null &&
                   SelectedFeedbackStatus == feedbackModel.SelectedFeedbackStatus &&
                   Text == feedbackModel.Text &&
                   ReceiveReply == feedbackModel.ReceiveReply;
        }

        public override int GetHashCode()
        {
            // Combines the three fields in a fixed order, multiplying the running value by a
            // constant before adding each field's hash. EqualityComparer returns a hash for a null
            // Text instead of throwing.
            var hashCode = -2048642711;
            hashCode = hashCode * -1521134295 + SelectedFeedbackStatus.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Text);
            hashCode = hashCode * -1521134295 + ReceiveReply.GetHashCode();
            return hashCode;
        }
    }
}
