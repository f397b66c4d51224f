/*
 * Builds a Xamarin.Forms Page for a given MfiCoverSetupViewModel.
 */
using Xamarin.Forms;

namespace Finetuner.ViewModels.ConnectivityOptions.MfiCover.ConfigurationWizard
{
	public interface IMfiCoverSetupPageCreator
	{
		Page CreatePage(MfiCoverSetupViewModel viewModel);
	}
}
