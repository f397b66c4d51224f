/*
 * Shows a DecisionDialog popup and awaits the choice the user makes through the view model's Task.
 * It then clears every popup on the stack, not only this one, and returns the result.
 */
using Finetuner.Services.Navigation;
using Finetuner.ViewModels.Dialogs;
using Finetuner.Views.Dialogs;
using Rg.Plugins.Popup.Contracts;
using System.Threading.Tasks;

namespace Finetuner.ViewModels.Adapters
{
  public class DecisionDialogService : IDecisionDialogService
  {
    readonly IPopupNavigation popupNavigation;

    public DecisionDialogService(IPopupNavigation popupNavigation)
    {
      this.popupNavigation = popupNavigation;
    }

    public async Task<DecisionDialogResult> DisplayDialog(string imagePath, string title, string message, string cancel, string accept = null)
    {
      // The view model takes accept before cancel, which is the reverse of this method's parameter
      // order.
      var viewModel = new DecisionDialogViewModel(popupNavigation, imagePath, title, message, accept, cancel);
      var page = new DecisionDialog(viewModel);

      await popupNavigation.PushAsync(page);

      var result = await viewModel.Task;
      await popupNavigation.ClearAllPopups();
      return result;
    }
  }
}
