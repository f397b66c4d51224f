using System.Collections.Generic;
using System.Threading.Tasks;
using Finetuner.ViewModels.Dialogs.MoreOptions;
using Finetuner.Views.Dialogs.MoreOptions;
using Rg.Plugins.Popup.Contracts;
using Welsarex.Core;

namespace Finetuner.Services.MoreOptions
{
	/// <summary>
	/// Shows the entries in a MoreOptionsPage popup and completes when the user taps one, closes
	/// the menu, or the system dismisses it.
	/// </summary>
	public class MoreOptionsService : Service, IMoreOptionsService
	{
		private readonly IPopupNavigation popupNavigation;

		public MoreOptionsService(IPopupNavigation popupNavigation)
		{
			this.popupNavigation = popupNavigation;
		}

		public async Task<MoreOptionsResult> ShowMoreOptions(IEnumerable<MoreOptionsEntry> entries)
		{
			var viewModel = new MoreOptionsViewModel(popupNavigation, entries);
			await popupNavigation.PushAsync(new MoreOptionsPage(viewModel));
			return await viewModel.Task;
		}
	}
}
