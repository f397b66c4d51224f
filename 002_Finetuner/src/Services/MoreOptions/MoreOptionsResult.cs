using Dradedor.Core.Utility.Common;

namespace Finetuner.Services.MoreOptions
{
	/// <summary>
	/// How the more-options menu ended, and the entry tapped if any.
	/// </summary>
	public class MoreOptionsResult
	{
		/// <summary>
		/// The constructor is private, so only the three factories create results. SelectedEntry
		/// has a value only for UserTapped.
		/// </summary>
		private MoreOptionsResult(MoreOptionsDialogResult dialogResult, Optional<MoreOptionsEntry> selectedEntry)
		{
			DialogResult = dialogResult;
			SelectedEntry = selectedEntry;
		}

		public MoreOptionsDialogResult DialogResult { get; }

		public Optional<MoreOptionsEntry> SelectedEntry { get; }

		public static MoreOptionsResult FromUserTapped(MoreOptionsEntry entry) => new MoreOptionsResult(MoreOptionsDialogResult.UserTapped, entry);

		public static MoreOptionsResult FromUserClosed() => new MoreOptionsResult(MoreOptionsDialogResult.UserClosed, Optional<MoreOptionsEntry>.Empty);

		public static MoreOptionsResult FromSystemDismissed() => new MoreOptionsResult(MoreOptionsDialogResult.SystemDismissed, Optional<MoreOptionsEntry>.Empty);
	}
}
