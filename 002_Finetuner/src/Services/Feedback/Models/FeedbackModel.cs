namespace Finetuner.Services.Feedback.Models
{
	/// <summary>
	/// Feedback model Which value can be passed to rest api method, which calls the feedback form. 
	/// </summary>
	public class FeedbackModel
	{
		/// <summary>
		/// Gets the selected feedback status.
		/// </summary>
		/// <value>The selected feedback status.</value>
		public FeedbackStatus SelectedFeedbackStatus { get; }
		/// <summary>
		/// Gets the text.
		/// </summary>
		/// <value>The text.</value>
		public string Text { get; }
		/// <summary>
		/// Gets a value indicating whether this <see cref="T:Finetuner.Services.Feedback.Models.FeedbackModel"/> receive reply.
		/// </summary>
		/// <value><c>true</c> if receive reply; otherwise, <c>false</c>.</value>
		public bool ReceiveReply { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Finetuner.Services.Feedback.Models.FeedbackModel"/> class.
		/// </summary>
		/// <param name="selectedFeedbackStatus">Selected feedback status.</param>
		/// <param name="text">Text.</param>
		/// <param name="receiveReply">If set to <c>true</c> receive reply.</param>
		public FeedbackModel(FeedbackStatus selectedFeedbackStatus, string text, bool receiveReply)
		{
			// All values are set here once and cannot change afterwards, because the properties
			// are get-only.
			SelectedFeedbackStatus = selectedFeedbackStatus;
			Text = text;
			ReceiveReply = receiveReply;
		}
	}
}
