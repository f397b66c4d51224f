/*
 * Holds the feedback form's state (a rating, free text and a reply flag) as an observable object
 * for binding. Each setter raises a change notification through SetObservableProperty. Static and
 * instance methods convert to and from FeedbackModel, which is the type used for storage and
 * sending. Equality compares the three values, and the hash code is built from the same values so
 * equal instances hash alike.
 */
using System.Collections.Generic;

using Finetuner.Models;
using Finetuner.Services.Feedback.Models;

namespace Finetuner.ViewModels.Dialogs.Feedback
{
    public class FeedbackUIModel : BaseDataObject
    {
        FeedbackStatus selectedFeedbackStatus;

        public FeedbackStatus SelectedFeedbackStatus
        {
            get => selectedFeedbackStatus;
            set => this.SetObservableProperty(ref selectedFeedbackStatus, value);
        }

        string text;
        public string Text
        {
            get => text;
            set => this.SetObservableProperty(ref text, value);
        }

        bool receiveReply;
        public bool ReceiveReply
        {
            get => receiveReply;
            set => this.SetObservableProperty(ref receiveReply, value);
        }

        public FeedbackUIModel(FeedbackStatus selectedFeedbackStatus, string text, bool receiveReply)
        {
            SelectedFeedbackStatus = selectedFeedbackStatus;
            Text = text;
            ReceiveReply = receiveReply;
        }

        public FeedbackUIModel()
        {
            SelectedFeedbackStatus = FeedbackStatus.None;
            // Text starts empty rather than null because FeedbackViewModel reads Text.Length when
            // it validates the form.
            Text = string.Empty;
            ReceiveReply = false;
        }

        public static FeedbackUIModel FromFeedbackModel(FeedbackModel feedbackModel)
        {
            // feedbackModel must not be null, since its members are read directly.
            return new FeedbackUIModel(feedbackModel.SelectedFeedbackStatus, feedbackModel.Text, feedbackModel.ReceiveReply);
        }

        public FeedbackModel ToFeedbackModel()
        {
            return new FeedbackModel(SelectedFeedbackStatus, Text, ReceiveReply);
        }

        public override bool Equals(object obj)
        {
            FeedbackUIModel feedbackUIData = obj as FeedbackUIModel;
            // The "as" cast yields null for null or for another type, so Equals returns false.
            // Text uses string ==, which compares by value and treats two nulls as equal.
            return feedbackUIData != null &&
                SelectedFeedbackStatus == feedbackUIData.SelectedFeedbackStatus &&
                Text == feedbackUIData.Text &&
                ReceiveReply == feedbackUIData.ReceiveReply;
        }
        public override int GetHashCode()
        {
            // Each step multiplies the running value by a fixed factor and adds one field's hash.
            // EqualityComparer maps a null Text to a hash without throwing.
            var hashCode = -2048642711;
            hashCode = hashCode * -1521134295 + SelectedFeedbackStatus.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Text);
            hashCode = hashCode * -1521134295 + ReceiveReply.GetHashCode();
            return hashCode;
        }
    }
}
