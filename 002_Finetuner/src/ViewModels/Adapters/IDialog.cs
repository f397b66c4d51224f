/*
 * Shows a dialog with an optional image and an optional accept button, and returns a bool result.
 */
using System.Threading.Tasks;

namespace Finetuner.ViewModels.Adapters
{
  public interface IDialog
  {
    Task<bool> DisplayDialog(
      string imagePath,
      string title,
      string message,
      string cancel,
      string accept = null,
      bool shouldDismissAllDialogs = true);
  }
}
