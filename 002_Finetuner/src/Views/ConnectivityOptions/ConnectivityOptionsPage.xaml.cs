/*
 * Code-behind for the connectivity options page: it binds a new view model and replaces hardware
 * back navigation with opening the remote control page and popping to root.
 */
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.ConnectivityOptions;
using Finetuner.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.ConnectivityOptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectivityOptionsPage
    {
        readonly ViewModels.BaseViewModel viewModel;
        
        public ConnectivityOptionsPage() : base(false)
        {
            InitializeComponent();

            // An empty title hides the back button label on pages pushed from this one.
            NavigationPage.SetBackButtonTitle(this, string.Empty);

            viewModel = new ConnectivityOptionsViewModel(new Navigation());
            BindingContext = viewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            if (!(BindingContext is ConnectivityOptionsViewModel viewModel))
                return true;

            viewModel.OpenDetailPage(typeof(RemoteControlPage), null);
            viewModel.PopToRoot();

            // Returning true marks the press as handled, so the platform never pops this page
            // itself.
            return true;
        }
    }
}
