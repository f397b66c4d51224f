/*
 * The alias pins DecisionDialogResult to the dialogs namespace; DisplayDialog returns one of its
 * values, and accept is optional.
 */
using DecisionDialogResult = Finetuner.ViewModels.Dialogs.DecisionDialogResult;
using System.Threading.Tasks;

namespace Finetuner.ViewModels.Adapters
{
	public interface IDecisionDialogService
	{
		Task<DecisionDialogResult> DisplayDialog(string imagePath, string title, string message, string cancel, string accept = null);
	}
}
