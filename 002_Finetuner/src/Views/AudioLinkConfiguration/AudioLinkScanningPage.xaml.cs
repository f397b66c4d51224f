/*
 * Builds a scanning view model from the Bluetooth availability and analytics services found
 * through App.Services, binds the page to it, and ties its lifetime to the page: loaded on
 * appearing, unloaded on disappearing.
 */
using Finetuner.ViewModels;
using Finetuner.ViewModels.ConnectivityOptions.AudioLinkConfiguration;
using Finetuner.Views.Base;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.AudioLinkConfiguration
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AudioLinkScanningPage : BaseContentPage
    {
        readonly BaseViewModel viewModel;

        public AudioLinkScanningPage() : base(false)
        {
            InitializeComponent();

            // An empty title makes the back button on pages pushed from this one show no text.
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, string.Empty);

            viewModel = new AudioLinkScanningViewModel(
                App.Services.FindService<Finetuner.Services.Hardware.Bluetooth.IBluetoothAvailabilityService>(),
                App.Services.FindService<IAnalyticsService>());

            BindingContext = viewModel;
        }

        /// <summary>
        /// The base handler runs before loading starts, and the view model is loaded again each
        /// time the page reappears.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await viewModel.LoadAsync(null);
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            await viewModel.UnloadAsync(null);
        }
    }
}
