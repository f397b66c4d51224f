/*
 * Contract that shows a list of option entries and awaits a result; the enum lists three ways the
 * dialog can end.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Finetuner.Services.MoreOptions
{
	public interface IMoreOptionsService
	{
		Task<MoreOptionsResult> ShowMoreOptions(IEnumerable<MoreOptionsEntry> entries);
	}

	public enum MoreOptionsDialogResult
	{
		UserClosed,
		UserTapped,
		SystemDismissed,
	}
}
