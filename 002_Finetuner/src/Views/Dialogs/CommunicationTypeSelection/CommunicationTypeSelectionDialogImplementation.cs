/*
 * Opens a popup page bound to a new view model and returns the dialog result once that view
 * model's task completes.
 */
using System.Threading.Tasks;
using Finetuner.ViewModels.Dialogs;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace Finetuner.Views.Dialogs.CommunicationTypeSelection
{
    public class CommunicationTypeSelectionDialogImplementation : ICommunicationTypeSelectionDialog
    {
        public async Task<CommunicationTypeSelectionDialogResult> Show()
        {
            CommunicationTypeSelectionViewModel viewModel = new CommunicationTypeSelectionViewModel(PopupNavigation.Instance);
            CommunicationTypeSelectionDialog page = new CommunicationTypeSelectionDialog(viewModel);
            await PopupNavigation.Instance.PushAsync(page, true);
            // The push finishes once the popup is shown, so the result comes from the view model's
            // task, which completes later.
            return await viewModel.Task;
        }
    }
}
