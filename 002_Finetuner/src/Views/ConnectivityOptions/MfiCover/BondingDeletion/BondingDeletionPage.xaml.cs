/*
 * Builds a Xamarin.Forms page whose bonding deletion view model is assembled from app-registered
 * services and platform helpers, then loaded whenever the page appears and unloaded whenever it
 * disappears.
 */
using Welsarex.Core;
using System;
using Finetuner.Controls;
using Finetuner.Controls.Cards;
using Finetuner.Controls.RadioButton;
using Finetuner.Resource;
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.ConnectivityOptions.MfiCover.BondDeletion;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.BondDeletion;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.ConnectivityOptions.MfiCover.BondingDeletion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BondingDeletionPage : ContentPage
    {
        private readonly BondingDeletionViewModel viewModel;

        public BondingDeletionPage()
        {
            InitializeComponent();
            // An empty back-button title means pages pushed above this one show a back arrow
            // without text.
            NavigationPage.SetBackButtonTitle(this, string.Empty);

            // The connected-device lookup and the bond deletion service each receive the
            // IBluetoothLe service found in App.Services.
            viewModel = new BondingDeletionViewModel(App.Services.FindService<IAnalyticsService>(),
                                                     new Navigation(), new ModalNavigation(), new Dialog(),
                                                     new MfiConnectedDevices(App.Services.FindService<IBluetoothLe>()),
                                                     new BondDeletionService(App.Services.FindService<IBluetoothLe>()),
                                                     DependencyService.Resolve<Services.PlatformInfo.IPlatformInfo>());

            BindingContext = viewModel;
        }

        protected override async void OnAppearing()
        {
            // Loading reruns on every appearance, including a return from pages pushed above this
            // one.
            await viewModel.LoadAsync(null);
        }

        protected override async void OnDisappearing()
        {
            // Pairs each load with an unload when the page is hidden or popped.
            await viewModel.UnloadAsync(null);
        }
    }
}
