/*
 * Builds the setup page for a given setup view model, so callers obtain the page through
 * IMfiCoverSetupPageCreator instead of creating it directly.
 */
using Finetuner.Views.ConnectivityOptions.MfiCover.ConfigurationWizard;
using Xamarin.Forms;

namespace Finetuner.ViewModels.ConnectivityOptions.MfiCover.ConfigurationWizard
{
    public class MfiCoverSetupPageCreator : IMfiCoverSetupPageCreator
    {
        public Page CreatePage(MfiCoverSetupViewModel viewModel)
        {
            return new MfiCoverSetupPage(viewModel);
        }
    }
}
