using System;
using System.Threading.Tasks;

namespace Finetuner.Services.MoreOptions
{
	/// <summary>
	/// One entry of the more-options menu: its text, automation id and what a tap does.
	/// </summary>
	public class MoreOptionsEntry
	{
		private readonly Func<Task> selectHandler;

		public MoreOptionsEntry(string title, string automationId, Func<Task> selectHandler)
		{
			Text = title;
			AutomationId = automationId;
			this.selectHandler = selectHandler;
		}

		public string Text { get; }

		public string AutomationId { get; }

		public Task OnTappedAsync() => selectHandler?.Invoke() ?? Task.CompletedTask;
	}
}
