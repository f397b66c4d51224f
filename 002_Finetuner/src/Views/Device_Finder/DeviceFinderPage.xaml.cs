/*
 * Shows a device map whose view model is built from the demo or the live service set, chosen by a
 * settings flag. The constructor links map pin taps and callout dismissals to the view model, and
 * the view model's initial-region event back to the page, which moves the map. Appearing starts
 * loading, the back button redirects navigation, and disappearing drops the subscriptions.
 */
using System;
using Finetuner.Controls;
using Finetuner.Helpers;
using Finetuner.Services.Geolocation;
using Finetuner.ViewModels.DeviceFinder;
using Finetuner.Views.Base;
using Welsarex.Core.Diagnostics.Loggers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Device_Finder
{
	using Settings = Finetuner.Helpers.Settings;
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DeviceFinderPage : BaseContentPage
	{
		DeviceFinderViewModel viewModel;

		public DeviceFinderPage()
			: base(false)
		{
			InitializeComponent();

			viewModel = new DeviceFinderViewModel(
				Settings.IsDemoMode
					? App.DemoServices
					: App.Services);

			BindingContext = viewModel;
			// Removing each handler before adding it leaves at most one subscription from this
			// call, so one tap does not reach the view model twice.
			CustomMap.PinTapped -= (((DeviceFinderViewModel)BindingContext).OnPinTapped);
			CustomMap.PinTapped += (((DeviceFinderViewModel)BindingContext).OnPinTapped);
			CustomMap.DismissCalloutViews -= (((DeviceFinderViewModel)BindingContext).OnDismissCalloutViews);
			CustomMap.DismissCalloutViews += (((DeviceFinderViewModel)BindingContext).OnDismissCalloutViews);
			((DeviceFinderViewModel)BindingContext).OnInitialRegionChanged -= MoveToRegion;
			((DeviceFinderViewModel)BindingContext).OnInitialRegionChanged += MoveToRegion;
		}

		/// <summary>
		/// Because this is async void, the catch is the only place a LoadAsync failure is handled;
		/// nothing upstream can observe it.
		/// </summary>
		protected override async void OnAppearing()
		{
			base.OnAppearing();
			try
			{
				if (viewModel != null)
					await viewModel.LoadAsync(null);
			}
			catch (Exception ex)
			{
				PortableLogger.Instance.Error("DeviceFinderPage", ex.Message + ":" + ex.StackTrace);
			}
		}

		void MoveToRegion(object sender, EventArgs e)
		{
			try
			{
				if (viewModel != null)
					CustomMap.MoveToRegion(viewModel.InitialRegion);
			}
			catch (Exception ex)
			{
				PortableLogger.Instance.Error("DeviceFinderPage", ex.Message + ":" + ex.StackTrace);
			}
		}

		/// <summary>
		/// Returning true stops the default back navigation, so the page opens the remote control
		/// page and pops to root instead.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			try
			{
				if (viewModel != null)
				{
					viewModel.OpenDetailPage(typeof(RemoteControlPage), null);

					viewModel.PopToRoot();
				}
			}
			catch (Exception ex)
			{
				PortableLogger.Instance.Error("DeviceFinderPage", ex.Message + ":" + ex.StackTrace);
			}

			return true;
		}

		protected override void OnDisappearing()
		{
			try
			{
				if (viewModel != null)
				{
					// Drops the view model's subscription to messages from BaseGeolocationService
					// that use an empty message key.
					MessagingCenter.Unsubscribe<BaseGeolocationService>(viewModel, string.Empty);
					viewModel.OnInitialRegionChanged -= MoveToRegion;
				}
			}
			catch (Exception ex)
			{
				PortableLogger.Instance.Error("DeviceFinderPage", ex.Message + ":" + ex.StackTrace);
			}
		}
	}
}
