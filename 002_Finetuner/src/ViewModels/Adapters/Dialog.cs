/*
 * Shows a dialog by forwarding to NavigationExtension.DisplayDialog with null as the first
 * argument. It also implements RefreshProcessors.IDialog by calling the same method with
 * shouldDismissAllDialogs left at true and discarding the bool result.
 */
using Finetuner.Services.Navigation;
using System.Threading.Tasks;

namespace Finetuner.ViewModels.Adapters
{
  public class Dialog : IDialog, RefreshProcessors.IDialog
  {
    Task RefreshProcessors.IDialog.DisplayDialog(string imagePath, string title, string message, string cancel, string accept) => DisplayDialog(imagePath, title, message, cancel, accept);

    public Task<bool> DisplayDialog(
      string imagePath,
      string title,
      string message,
      string cancel,
      string accept = null, bool shouldDismissAllDialogs = true)
    {
      return NavigationExtension.DisplayDialog(null, imagePath, title, message, cancel, accept, shouldDismissAllDialogs);
    }

    public Dialog()
    {
    }
  }
}
