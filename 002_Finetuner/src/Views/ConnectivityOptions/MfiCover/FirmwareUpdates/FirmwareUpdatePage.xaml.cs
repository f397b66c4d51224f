/*
 * Creates a firmware update view model from navigation, dialog, Bluetooth LE, backend, platform
 * info and analytics services, binds it to the page, and loads or unloads it each time the page
 * appears or disappears.
 */
using Finetuner.ViewModels.ConnectivityOptions.MfiCover.FirmwareUpdate;
using Finetuner.Views.ConnectivityOptions.MfiCover.FirmwareUpdates;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware;

using System;

using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Finetuner.ViewModels.Adapters;
using Finetuner.Services.PlatformInfo;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.ConnectivityOptions.MfiCover.FirmwareUpdates {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class FirmwareUpdatePage : ContentPage {

		readonly ViewModels.BaseViewModel viewModel;

		public FirmwareUpdatePage () {
			InitializeComponent ();

			// Hides the back button text
			NavigationPage.SetBackButtonTitle (this, String.Empty);

			// Built once per page instance, so these services live as long as the page does.
			viewModel = new FirmwareUpdateViewModel (
				new Navigation (),
				new ModalNavigation (),
				new Dialog (),
				new FirmwareUpdate (
					App.Services.FindService<IBluetoothLe> ()),
				new MfiFirmwareBackend (),
				DependencyService.Resolve<IPlatformInfo> (),
				App.Services.FindService<IAnalyticsService> ());

			BindingContext = viewModel;
		}

		protected override async void OnAppearing () {
			base.OnAppearing ();

			// In an async void override, an exception from the load cannot reach any caller.
			await viewModel.LoadAsync ();
		}

		protected override async void OnDisappearing() {
			base.OnDisappearing ();

			// Unloads on every hide, so a later OnAppearing loads the same view model again.
			await viewModel.UnloadAsync ();
		}
	}
}
