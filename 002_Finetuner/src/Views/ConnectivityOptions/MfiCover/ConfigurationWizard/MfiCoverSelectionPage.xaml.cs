/*
 * A Xamarin.Forms page that builds its view model from analytics and Bluetooth LE services found
 * in the app's service registry, navigation and dialog helpers, and platform info from
 * DependencyService, then binds to it. The view model is loaded each time the page appears and
 * unloaded each time it disappears.
 */
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.ConnectivityOptions.MfiCover.ConfigurationWizard;
using Finetuner.Services;
using Finetuner.Services.PlatformInfo;
using Welsarex.Core;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.ConnectivityOptions.MfiCover.ConfigurationWizard
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MfiCoverSelectionPage : ContentPage
	{
		private readonly ViewModels.BaseViewModel viewModel;

		public MfiCoverSelectionPage()
		{
			InitializeComponent();
			// The page pushed on top of this one shows no back-button text.
			NavigationPage.SetBackButtonTitle(this, string.Empty);

			viewModel = new MfiCoverSelectionViewModel(App.Services.FindService<Welsarex.Priririo.Finetuner.Core.Analytics.IAnalyticsService>(), new ModalNavigation(),
													   new NavigationStackOnModalStack(), new Dialog(), App.Services.FindService<Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe.IBluetoothLe>(),
													   DependencyService.Resolve<IPlatformInfo>());

			// Set only after the view model exists, so bindings resolve against it.
			BindingContext = viewModel;
		}

		/// <summary>
		/// Loads the view model on page load
		/// </summary>
		protected override async void OnAppearing()
		{
            base.OnAppearing();

            // Runs on every appearance, so loading can happen more than once per page instance.
            await viewModel.LoadAsync(null);
		}

        /// <summary>
        /// Unloads the view model on page unload
        /// </summary>
        protected override async void OnDisappearing()
        {
            base.OnDisappearing();

            await viewModel.UnloadAsync(null);
        }
	}
}
