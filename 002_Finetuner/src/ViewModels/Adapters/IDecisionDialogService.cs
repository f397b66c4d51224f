/*
 * Shows a decision dialog and returns the user's DecisionDialogResult once the dialog is
 * dismissed.
 */
using Finetuner.ViewModels.Dialogs;
using System.Threading.Tasks;

namespace Finetuner.ViewModels.Adapters
{
  public interface IDecisionDialogService
  {
    Task<DecisionDialogResult> DisplayDialog(string imagePath, string title, string message, string cancel, string accept = null);
  }
}
