/*
 * Hosts the mix settings screen. The constructor builds a MixSettingsViewModel from navigation,
 * dialog, platform info and two Bluetooth LE helpers, then binds it to the page; appearing and
 * disappearing then drive the view model's load and unload.
 */
using Finetuner.ViewModels;
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.ConnectivityOptions.MfiCover.MixSettings;
using Finetuner.Views.Base;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Welsarex.Core;
using Finetuner.Services.PlatformInfo;

namespace Finetuner.Views.ConnectivityOptions.MfiCover.MixSettings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MixSettingsPage : BaseContentPage
    {
        private readonly BaseViewModel viewModel;

        public MixSettingsPage() : base(false)
        {
            InitializeComponent();

            // An empty title makes the back button on pages pushed from here show no text.
            NavigationPage.SetBackButtonTitle(this, String.Empty);

            // Both Bluetooth helpers receive the IBluetoothLe service, looked up separately for
            // each.
            viewModel = new MixSettingsViewModel(new Navigation(), new MfiConnectedDevices(App.Services.FindService<IBluetoothLe>()), new MfiMixEnabler(App.Services.FindService<IBluetoothLe>()), new Dialog(), DependencyService.Resolve<IPlatformInfo>() );
            BindingContext = viewModel;
        }

        // ---------------------------------------------------------------------------------------------------------------------

        #region Protected Methods

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Load is awaited after the base handler runs, passing no parameter.
            await viewModel.LoadAsync(null);
        }

        protected async override void OnDisappearing()
        {
            base.OnDisappearing();
            // Unload mirrors the load in OnAppearing, so every return to the page reloads the view
            // model.
            await viewModel.UnloadAsync(null);
        }

        #endregion Protected Methods
    }
}
