/*
 * Dialog contract returning a bool; accept defaults to null and shouldDismissAllDialogs defaults
 * to true.
 */
using Finetuner.Services.Localization;
using Finetuner.Services.PlatformInfo;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace Finetuner.ViewModels.Adapters
{
	public interface IDialog
	{
		Task<bool> DisplayDialog(string imagePath, string title, string message, string cancel, string accept = null, bool shouldDismissAllDialogs = true);
	}
}
